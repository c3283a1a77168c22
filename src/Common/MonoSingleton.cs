using UnityEngine;

namespace Common
{
    // 使用此最简单的模板的条件:
    // 只执行1次 不销毁 公共/静态资源等。
    // 如果项目的流程太复杂，建议不要使用
    // https://stackoverflow.com/questions/29251068/ismonoinstancepersistent-load-scene-by-name
    // http://wiki.unity3d.com/index.php/Singleton
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T I
        {
            get
            {
                // Unity's overloaded comparison also treats a destroyed component as null, so a
                // destroyed instance is looked up again.
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject obj = new GameObject("[Singleton of " + typeof(T) + "]");
                        // AddComponent on the new active object runs Awake right away, so instance
                        // is set and Init has run before the getter returns.
                        obj.AddComponent<T>();
                    }
                    else
                    {
                        instance.Init();
                    }
                }

                return instance;
            }
        }

        protected void Awake() 
        {
            // The gameObject test also covers a stored reference whose object has been destroyed.
            if (instance == null || !instance.gameObject)
            {
                instance = this as T; 
                Init();
            }
        }

        protected virtual void Init() { }
    }
}
