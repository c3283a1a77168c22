/*
 * Row view for a menu entry. SetData picks the layout: an ActivedMenu shows the expand marker,
 * stays open on click and binds itself as that menu's row. Other entries show their shortcut text,
 * which is empty without a CMDKey. Clicks and hovers go to the entry's stored callbacks, and the
 * icon shows only when a sprite is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 动态菜单项目
/// </summary>
public class ActivedMenuItemGUI : ActivedMenuChildGUI
{
	[SerializeField] private Text txtLabel;
	[SerializeField] private Text cmdLabel;
	[SerializeField] private Graphic hoverStateGraphic;
	[SerializeField] private Graphic expandStateGraphic;
    [SerializeField] Image iconField;

    private Action onClickCallBack;
	private Action<bool> onHoverCallBack;
	private Color activeColor;
	
	/// <summary>
	/// The graphic's authored color becomes the hover color; the graphic stays white until the
	/// pointer enters.
	/// </summary>
	protected override void Start() {
		base.Start();
		activeColor = hoverStateGraphic.color;
		hoverStateGraphic.color = Color.white;
	}

	#region Detail Setting
	private void SetDetail(string name, ActivedMenu menu) {
		SetExpandState(true);
		txtLabel.text = name;
		this.onClickCallBack = menu.onClick;
		onHoverCallBack = menu.onHover;
        iconField.sprite = menu.icon;

        CloseOnClick = false;

        // The entry's createChildMenu reads this row's position when it places the popup, so the
        // row must be bound here.
        menu.SetGUI(this);
	}
    private void SetDetail(string buttonName, CMDKey cmdKey, Action onclick, Action<bool> onHover,Sprite sprite) 
    {
		SetExpandState(false);
		txtLabel.text = buttonName;
        if(cmdKey == null) {
            cmdLabel.text = "";

        } else {
            cmdLabel.text = cmdKey.ToString();

        }
		this.onClickCallBack = onclick;
		onHoverCallBack = onHover;
        iconField.sprite = sprite;
    }
	#endregion

	private void SetExpandState(bool v) {
		expandStateGraphic.gameObject.SetActive(v);
		cmdLabel.gameObject.SetActive(!v);
	}

	protected override void OnPointerStayChange(bool isStay) {
		hoverStateGraphic.color = isStay ? activeColor : Color.white;
		onHoverCallBack?.Invoke(isStay);
	}

	protected override void OnPointerClickLeft() {
		onClickCallBack?.Invoke();
	}

	internal void SetData(ActivedMenuData data) {
		if(data is ActivedMenu) {
			SetDetail(data.Name, data as ActivedMenu);
		} else {
            SetDetail(data.Name, data.key, data.onClick, data.onHover,data.icon);
		}
        iconField.gameObject.SetActive(iconField.sprite != null);
    }

}
