/*
 * Floating bar that sets the project's background-music volume from a slider and briefly shows the
 * new value as a percentage label. Start reads the slider value from the project, using 0.5 if
 * that read throws, then hides the bar. Update closes the bar on any key press while the pointer
 * is outside it, and hides the label once its timer runs out.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;

public class backgroundMusicFloatingBarVolume : RectMonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    #region 可视化对象
    [SerializeField]
    private Slider volumeSlider;
    [SerializeField]
    private Text volumeTextField;
    #endregion
    
    private Transform volumeTexTieldParent;
    
    private bool pointerStay = false;
    /// <summary>
    /// Time after which Update hides the label; each slider change sets it to 1.5 seconds ahead.
    /// </summary>
    private float autoHideTexField;
    #region 生命周期
    protected override  void Start()
    {
        if (!volumeSlider)
        {
            volumeSlider = GetComponentInChildren<Slider>(true);
        }

        try
        {
            // Set before the listener is attached, so loading the value does not write it back to
            // the project.
            volumeSlider.value= Vision.MovieDirector.Editor.Project.GetBackGroundMusicVolume();
        }
        catch
        {
            volumeSlider.value = 0.5f;
        }
        volumeTexTieldParent = volumeTextField.transform.parent;
        SetDeactive();
        volumeSlider.onValueChanged.AddListener(trySetProjectBgmVolume);
    }

    /// <summary>
    /// Hides the label, so after re-enabling it stays hidden until the next slider change.
    /// </summary>
    protected override void OnDisable()
    {
        if (volumeTexTieldParent)
        {
            volumeTexTieldParent.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // pointerStay is set by the pointer enter and exit handlers, so input while the pointer is
        // over the bar keeps it open.
        if (!pointerStay && UserInputUtility.AnykeyDown)
        {
            SetDeactive();
        }

        if (volumeTexTieldParent.gameObject.activeInHierarchy && autoHideTexField < Time.time)
        {
            volumeTexTieldParent.gameObject.SetActive(false);
        }
    }

    private void trySetProjectBgmVolume(float arg0)
    {
        try
        {
            Vision.MovieDirector.Editor.Project?.SetBackGroundMusicVolume(arg0);
            volumeTexTieldParent.gameObject.SetActive(true);
            // The cast truncates, so 0.567 shows as 56.
            volumeTextField.text =((int)(arg0 * 100f)).ToString();
            autoHideTexField = Time.time+1.5f;
        }
        catch (Exception e)
        {
            TalbevikDebug.LogError("设置背景音量失败, "+e.Message);
        }
    }
    #endregion

    #region 调度接口
    internal void SetDeactive()
    {
        gameObject.SetActive(false);
    }

    internal void SetActive()
    {
        gameObject.SetActive(true);
    }
	#endregion
    public void OnPointerExit(PointerEventData eventData)
    {
        pointerStay = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerStay = true;
    }
}
