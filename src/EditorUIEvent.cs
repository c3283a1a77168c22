/*
 * Methods that turn the scene viewport controller's dynamic listening off or on. They do nothing
 * when its singleton is null.
 */
using UnityEngine;

public class EditorUIEvent : MonoBehaviour
{
    void StopReslutionTrace()
    {
        SceneViewPortController.singleton?.DisableDynamicListen();
    }

    void BeginReslutionTrace()
    {
        SceneViewPortController.singleton?.EnableDynamicListen();
    }
}
