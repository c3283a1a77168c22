/*
 * Shows a scrollable list of character presets and scrolls it by shifting the layout group's top
 * padding. DrawData recycles the old rows and adds one shaded row per option. It then compares the
 * total row height plus ContainerOffset with the container height to decide whether the scrollbar
 * appears and how far the list can move. The mouse wheel changes a target value only while the
 * pointer is over this container, which is tracked in a static field set on pointer enter and
 * exit. Update eases the scrollbar toward that target, and every scrollbar change rewrites the
 * padding and rebuilds the layout.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using v3dCharacter.Character;

public class CharacterListPresetContainer : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
{
    /// <summary>
    /// At most one container counts as hovered; entering another one replaces it.
    /// </summary>
    private static CharacterListPresetContainer single;

    public bool PointerOn => single && single == this;

    public int ContainerOffset = 20;
    public int TopSpacing = 5;
    [Serializable]
    class Ds : UIPanelDataStruct<CharacterListPresetLi> {
        protected override Func<CharacterListPresetLi, bool> checkInVisibleMethod { get { return _ => true; } }
        protected override CharacterListPresetLi instantiate( ) {
            // Cloning under the prefab's parent places new rows inside the same layout group.
            return UnityEngine.Object.Instantiate(prefab, prefab.transform.parent);
        }
    }
    [SerializeField] Ds ds;
    [SerializeField] Scrollbar scrollbar;
    float scrollable;
    float value;

    void Start() {
        // The prefab serves only as a hidden template for cloned rows.
        ds.prefab.gameObject.SetActive(false);
        scrollbar.onValueChanged.AddListener(ScrollChanged);
        VAEditor.Editor.RegisterFrontItem(this);
    }
    void Update() {
        if (PointerOn&&scrollbar.gameObject.activeInHierarchy)
        {
            // A positive wheel value lowers the target toward 0, and the clamp keeps it within 0
            // to 1.
            value = scrollbar.value - UserInputUtility.GetMouseWheel()*1;
            value = Mathf.Clamp01(value);
        }
        // Each frame closes half the gap, e.g. 0 toward 1 goes 0.5, 0.75, 0.875 and so on,
        // stopping once within 0.01.
        if(Mathf.Abs(scrollbar.value-value )> 0.01)scrollbar.value = Mathf.Lerp(scrollbar.value,value,0.5f);
    }

    private void ScrollChanged( float arg0 ) {
        // While the scrollbar is dragged with the left button, the target follows the drag so
        // Update doesn't pull the handle back.
        if (Input.GetMouseButton(0)) value = arg0;
        if(scrollbar.gameObject.activeInHierarchy) {
            float current = scrollbar.value;
            var theLayout = GetComponent<VerticalLayoutGroup>();
            RectOffset rectOffset = theLayout.padding;
            // For example, scrollable 300, value 0.5 and TopSpacing 5 give a top padding of -150 +
            // 5 = -145.
            rectOffset.top = -(int)(current * scrollable) + TopSpacing;
            theLayout.padding = rectOffset;
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);

        }
    }

    internal void DrawData( CharacterDataObject charData ) {
        CharacterOptions[] temp = charData.CharacterSelections;
        ds.ClearAlreadyDisplay();
        for(int i = 0; i < temp.Length; i++) {
            var obj = temp[i];
            var li = ds.GetT();
            li.Prepare();
            li.SetOptions(obj, charData.CharacterDesciptions[i]);
            li.SetOptions(i % 2 == 0);
            ds.alreadyDisplay.Add(li);
        }
        var containerHeight = (transform as RectTransform).rect.size.y;
        // For example, ten rows of 40 plus offset 20 give 420; in a 300-high container that is 120
        // scrollable with a handle size of about 0.71.
        var lisHeight = (ds.prefab.transform as RectTransform).rect.height * temp.Length + ContainerOffset;
        if ( lisHeight > containerHeight ) {
            scrollable = lisHeight - containerHeight;
            scrollbar.size = containerHeight / lisHeight;
            scrollbar.gameObject.SetActive(true);
        } else {
            scrollbar.gameObject.SetActive(false);
            scrollable = 0;
        }
    }

    public void OnPointerExit( UnityEngine.EventSystems.PointerEventData eventData ) {
        if ( single && single == this ) single = null;
    }

    public void OnPointerEnter( UnityEngine.EventSystems.PointerEventData eventData ) {
        single = this;
    }

    internal void SelectFirstObject() {
        // Needs at least one drawn row, since index 0 of an empty list throws.
        ds.alreadyDisplay[0].NotifyOn();
    }
}
