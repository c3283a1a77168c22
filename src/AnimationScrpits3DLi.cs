/*
 * Shows one 3D animation's icon and name as a list entry and lights its outline while the pointer
 * is over it or while its animation is the window's current selection. OnItemWasSet fills the icon
 * and title from the bound AnimationInfo. Pointer enter and exit paint the outline directly, and
 * Update brings the outline in line with the selection only while the entry is not hovered. A
 * click passes the AnimationInfo to the callback given by SetCallback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 3D动画条目
/// </summary>
public class AnimationScrpits3DLi : DataStructClip, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField]
    Image icon;
    [SerializeField]
    Text title;
    [SerializeField]
    Graphic outline;
     Color holdColor=VisionHelper.ToColor(0x387AFF);
     Color invisibleColor=new Color(0,0,0,0);
    
    /// <summary>
    /// Whether the outline is currently painted, so Update writes a colour only when the selection
    /// state changes.
    /// </summary>
    bool isDeepColor=false;
    bool isHovered = false;
    private Action<AnimationInfo> clickCallback;

    public AnimationInfo animInfo { get { return activeObject as AnimationInfo; } }

    public bool isSelected
    {
        get
        {
            return AnimationWindow3DObjects.CurrentSelected == animInfo;
        }
    }

    void Start()
    {
        // Sets the starting outline: invisible unless this entry's animation is already selected.
        OnPointerExit(null);
    }


    void Update()
    {
        if (!isHovered)
        {
            if (isDeepColor&&!isSelected)
            {
                outline.color = invisibleColor;
                isDeepColor= !isDeepColor;
            }
            else if(!isDeepColor&&isSelected)
            {
                outline.color = holdColor;
                isDeepColor = !isDeepColor;
            }
        }
    }

    protected override void OnItemWasSet()
    {
        // The sprite name is the "Anim3D_" prefix plus the icon name. The size is only adjusted
        // when a sprite is found.
        icon.sprite = Global.Data.GetSpriteByName("Anim3D_" + animInfo.Icon);
        icon.color = Color.white;
        title.text = animInfo.Name;
        if (icon.sprite)
        {
            icon.SetNativeSize();
        }
    }

 
    public void OnPointerClick(PointerEventData eventData)
    {
        clickCallback(animInfo);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        outline.color = holdColor;
        isDeepColor = true;
        isHovered= true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // A selected entry keeps its highlight after the pointer leaves.
        if(!isSelected)
        {
            outline.color = invisibleColor;
            isDeepColor = false;
        }
        isHovered = false;
    }

    internal void SetCallback(Action<AnimationInfo> method)
    {
        clickCallback=method;
    }
}
