/*
 * A singleton that polls the application state each physics step and shows the root object only
 * while the state is TmpManage. Start hides it first.
 */
using UnityEngine;

public class VisionControlBoxGlobal : MonoUISingleton<VisionControlBoxGlobal>
{
    [SerializeField]
    GameObject root;

    public static void SetEnable()
    {
        // Does nothing when no singleton exists.
        singleton?.root.gameObject.SetActive(true);
    }
    public static void SetDisable()
    {
        singleton?.root.gameObject.SetActive(false);
    }

    protected void Start()
    {
        SetDisable();
    }
    void FixedUpdate()
    {
        // Changes activation only when the current and wanted states differ, so SetActive is not
        // called every step.
        if (root.activeInHierarchy != ShouldControlBoxVisible())
        {
            if (!root.activeInHierarchy)
            {
                SetEnable();
            }
            else
            {
                SetDisable();
            }
        }
    }

    bool ShouldControlBoxVisible()
    {
        return VisionApp.AppState == ApplicationState.TmpManage;
    }
}
