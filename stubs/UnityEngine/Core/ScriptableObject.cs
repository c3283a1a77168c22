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
            MonoBehaviour.Send(so, "Awake");
            MonoBehaviour.Send(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        internal override void DestroyCore()
        {
            MonoBehaviour.Send(this, "OnDisable");
            MonoBehaviour.Send(this, "OnDestroy");
            base.DestroyCore();
        }
    }
}
