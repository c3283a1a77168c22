namespace Jobs5
{
    // Frames, serialized children and the editor data, as the scene would give them.
    static class Kit
    {
        // Frames of a fiftieth of a second, so times and timers in the tests do not follow the machine's clock.
        public static void Frames(int n = 1)
        {
            for (int i = 0; i < n; i++) UnityEngine.EngineLoop.RunFrame(0.02f);
        }

        // A child named after the serialized field it fills, as the scene would wire it.
        public static T Put<T>(UnityEngine.Component owner, string field) where T : UnityEngine.Component
        {
            var child = UiKit.Add<T>(field, owner.gameObject);
            UiKit.Set(owner, field, child);
            return child;
        }

        // The shared editor data asset (EditorAssets), with the translation list Unity's serialisation never leaves null.
        public static void PutEditorData()
        {
            Jobs2Kit.PutEditorData();
            var data = UnityEngine.Resources.Load("Data/Data");
            if (UiKit.Get(data, "Chinese") == null) UiKit.Set(data, "Chinese", new System.Collections.Generic.List<TalbevikCor.Tools.WordsTranslate>());
        }
    }
}
