// Frames and serialized children, as the scene would give them; and the clean-up after.
static class FrameKit
{
    // Frames of a fiftieth of a second, so times and timers in the tests do not follow the machine's clock:
    // n of them, then more until done (at most 20 s).
    public static void Frames(int n = 1, System.Func<bool> done = null)
    {
        var until = System.DateTime.Now.AddSeconds(20);
        for (int i = 0; i < n || done != null && !done() && System.DateTime.Now < until; i++) UnityEngine.EngineLoop.RunFrame(0.02f);
    }

    // A child named after the serialized field it fills, as the scene would wire it.
    public static T Put<T>(UnityEngine.Component owner, string field) where T : UnityEngine.Component
    {
        var child = UiKit.Add<T>(field, owner.gameObject);
        UiKit.Set(owner, field, child);
        return child;
    }

    public static void Destroy(params UnityEngine.Object[] all)
    {
        foreach (var o in all) UnityEngine.Object.DestroyImmediate(o is UnityEngine.Component c ? c.gameObject : o);
    }
}
