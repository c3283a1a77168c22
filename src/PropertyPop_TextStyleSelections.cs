/*
 * Popup that lists the font presets from the resource repository as clickable clips. Start hides
 * the template prefab and starts a coroutine that creates one clip per preset, one per frame. A
 * clicked clip is passed to the GaldaNixDrawer_TextDetail given through SetSource, so SetSource
 * must come before any click. The pointer enter and exit handlers track whether the pointer is
 * over the popup. Update closes the popup on a click made outside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalbevikCor.Unity;
using UnityEngine.EventSystems;
using static Vision.MovieDirector.Editor;

public class PropertyPop_TextStyleSelections : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Font font;
    [Serializable]
    class DrawOptions : UIPanelDataStruct<PropertyPop_TextStyleSelectionsClip>
    {
        /// <summary>
        /// The predicate accepts every clip.
        /// </summary>
        protected override Func<PropertyPop_TextStyleSelectionsClip, bool> checkInVisibleMethod => obj =>
                {
                    return true;
                };
    }

    [SerializeField]
    DrawOptions ds;
    // Use this for initialization
    void Start()
    {
        ds.prefab.gameObject.SetActive(false);
        CoroutineHelper.PushCoroutine(ListAllTextPresets());
    }

    GaldaNixDrawer_TextDetail manager;
    // Update is called once per frame
    void Update()
    {
        if (!pointerStay)
        {
            if (UserInputUtility.Click)
                SetOff();
        }
    }

    IEnumerator ListAllTextPresets()
    {
        var presets = Resource.repo.GetFontPresets();

        // With no presets, this message is logged and the loop below creates nothing.
        if (presets.Length == 0)
            TalbevikDebug.LogEditor("NO Font Preset was loaded.");

        foreach (var item in presets)
        {
            CreateTextPreset(item);
            // Waiting for the end of the frame spreads clip creation over frames, one preset each.
            yield return new WaitForEndOfFrame();
        }
    }
   
    void CreateTextPreset(ResourceContentFontPreset preset)
    {
        var item = ds.GetT();

        item.Prepare();
        ds.alreadyDisplay.Add(item);
        item.setTextPreset(preset, font);
        // Clicks on this clip reach notifyClick, which forwards the clip to the manager.
        item.onClickNotify = notifyClick;
    }

    private void notifyClick(PropertyPop_TextStyleSelectionsClip obj)
    {
        manager.onValueChanged(obj);
    }

    internal void SetOn()
    {
        gameObject.SetActive(true);
    }

    internal void SetOff()
    {
        gameObject.SetActive(false);
    }

    internal void SetSource(GaldaNixDrawer_TextDetail source)
    {
        manager = source;
    }

    bool pointerStay;
    public void OnPointerExit(PointerEventData eventData)
    {
        pointerStay = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerStay = true;
    }
}
