// Stand-in for UnityEngine.SceneManagement.Scene (UnityEngine.CoreModule): a handle on a scene SceneManager
// has loaded. No scene content exists here: a scene is its name, its build index and the objects made while
// it was the active scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly int m_Handle;
        private readonly string m_Name;
        private readonly int m_BuildIndex;

        internal Scene(int handle, string name, int buildIndex)
        {
            m_Handle = handle;
            m_Name = name;
            m_BuildIndex = buildIndex;
        }

        public string name
        {
            get { return m_Name; }
        }

        public int buildIndex
        {
            get { return m_BuildIndex; }
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && scene.m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }
}
