// Stand-in for UnityEngine.SceneManagement.LoadSceneMode (UnityEngine.CoreModule).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }
}
