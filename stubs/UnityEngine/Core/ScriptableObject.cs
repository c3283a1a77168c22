// Stand-in for Unity's engine (UnityEngine): ScriptableObject, a data object not attached to a GameObject;
// CreateInstance calls its Awake and OnEnable, Destroy its OnDisable and OnDestroy.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError($"Instance of {type} couldn't be created.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.CallMessage("Awake");
            so.CallMessage("OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        void CallMessage(string name)
        {
            var m = MonoBehaviour.FindMessage(GetType(), name);
            if (m != null) MonoBehaviour.Send(this, m, null);
        }

        internal override void DestroyCore()
        {
            CallMessage("OnDisable");
            CallMessage("OnDestroy");
            base.DestroyCore();
        }
    }
}
