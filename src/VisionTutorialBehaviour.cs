using HardCodeLab.TutorialMaster;
using UnityEngine;

public class VisionTutorialBehaviour : MonoBehaviour
{
    [SerializeField]
    private TutorialMasterManager master;

    private void Update()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    internal void OnSkipTutorialClick()
    {
    }

    /// <summary>
    /// 播放下一条引导
    /// </summary>
    public void PlayNextTutorial()
    {
        // Starts the tutorial after the active one, e.g. active 2 starts 3. Range handling is left
        // to TutorialMasterManager.
        Debug.Log("Play Next stage:"+ (master.ActiveTutorialIndex+1));
        master.StartTutorial(master.ActiveTutorialIndex+1);
    }
    /// <summary>
    /// 播放制定位置的引导
    /// </summary>
    /// <param name="index"></param>
    public void PlayTutorial(int index)
    {
        Debug.LogError(index);
    }
}
