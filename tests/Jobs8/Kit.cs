using System;

namespace Jobs8
{
    // Runs frames, wires serialized children and destroys what a test made.
    static class Kit
    {
        // Frames of 0.02 s, n of them or until done (at most 20 s).
        public static void Frames(int n, Func<bool> done = null)
        {
            var until = DateTime.Now.AddSeconds(20);
            for (int i = 0; i < n || done != null && !done() && DateTime.Now < until; i++) UnityEngine.EngineLoop.RunFrame(0.02f);
        }

        public static T Put<T>(UnityEngine.Component owner, string field) where T : UnityEngine.Component => Jobs5.Kit.Put<T>(owner, field);

        public static void Destroy(params UnityEngine.Object[] all)
        {
            foreach (var o in all) UnityEngine.Object.DestroyImmediate(o is UnityEngine.Component c ? c.gameObject : o);
        }
    }
}
