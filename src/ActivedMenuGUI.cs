/*
 * Builds and runs popup menus. ActivedMenuGUI.Create instantiates a panel on the top-most
 * container, and DrawMenu lays its rows out from the top down. Each row is an ActivedMenuChildGUI
 * and forwards its pointer events to its panel. A panel tracks one open child popup. Deactive
 * closes the whole chain: it asks the parent panel to close, closes its own child, then destroys
 * itself, and markAsDeactived stops these calls from looping back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActivedMenuChildGUI : RectMonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IPointerClickHandler
{
	private ActivedMenuGUI parent;
	private float pointerClickUpTimer;
	/// <summary>
	/// 是否会因为点击而被关闭
	/// </summary>
	protected bool CloseOnClick = true;
	public float Height {
		get { return Rect.rect.size.y; }
	}
	public float Position {
		get { return Rect.anchoredPosition.y; }
		set {
			var pos = Rect.anchoredPosition;
			pos.y = value;
			Rect.anchoredPosition = pos;
		}
	}
	internal void ChildMenuDeactive() {
		parent.Deactive();

	}

	protected virtual void OnPointerStayChange(bool isStay) {
	}
	protected virtual void OnPointerClickRight() {
	}
	protected virtual void OnPointerClickLeft() {
	}

	public void SetParent(ActivedMenuGUI parent) {
		this.parent = parent;
	}

	/// <summary>
	/// A click counts only if it is not a drag and comes within 0.5 s of the press recorded by
	/// OnPointerDown. A left click closes the whole menu chain unless CloseOnClick was cleared.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData) {
		if (eventData.dragging) {
			return;
		}
		if (Time.time <= pointerClickUpTimer) {
			switch (eventData.button) {
				case PointerEventData.InputButton.Left:
					OnPointerClickLeft();
					if (CloseOnClick)
						parent.Deactive();
					break;
				case PointerEventData.InputButton.Right:
					OnPointerClickRight();
					break;
				default:
					break;
			}
		}
	}

	internal void ActiveChild(ActivedMenuGUI root) {
        parent.ActiveChild(root);
    }

    public void OnPointerDown(PointerEventData eventData) {
		pointerClickUpTimer = Time.time + 0.50f;
	}

	public void OnPointerEnter(PointerEventData eventData) {
		parent.ChildHoveredChanged(this, true);
		OnPointerStayChange(true);
	}

	public void OnPointerExit(PointerEventData eventData) {
		parent.ChildHoveredChanged(this, false);
		OnPointerStayChange(false);
	}
}
public class ActivedMenuGUI : RectMonoBehaviour
{
	private const int paddingOffset = 6;
	private int itemPosition;
	[SerializeField] private RectTransform container;
	public bool PointerStay {
		get;
		internal set;
	}
	public ActivedMenuChildGUI Parent {
		get;
		private set;
	}

	#region Static Resources
	private static ActivedMenuChildGUI linePrefab;
	private static ActivedMenuItemGUI itemPrefab;
	#endregion




	private void Update() {
		if (Parent == null) {
			if (UserInputUtility.Click) {
				print($"{name} click cmd rev.");
			}
		}
	}

	/// <summary>
	/// Set on the first call, so the parent-to-child-to-parent calls in Deactive end here instead
	/// of recursing.
	/// </summary>
	bool markAsDeactived;
	public void Deactive() {
		if (markAsDeactived) {
			return;
		}
		markAsDeactived = true;
		Parent?.ChildMenuDeactive();
		TryDeactiveChildMenu();
		Destroy(gameObject);
	}

	/// <summary>
	/// Rows are placed downward from y 0, taking 22 per item and 7 per separator. Groups of 2 and 3
	/// items put the items at -22 and -44, the line at -51, and the next items at -73, -95 and
	/// -117.
	/// </summary>
	public void DrawMenu(ActivedMenuData[][] childMenus) {
		int childLength = childMenus.Length;
		UpdatePanelHeight(childMenus);
		itemPosition = 0;
		for (int i = 0; i < childLength; i++) {
			DrawMenu(childMenus[i]);
			if (i + 1 < childLength) {
				DrawLine();
			}
		}

	}

	/// <summary>
	/// Height is 7 per group, 22 per item and 6 padding: groups of 2 and 3 items give 14 + 110 + 6
	/// = 130.
	/// </summary>
	private void UpdatePanelHeight(ActivedMenuData[][] childMenus) {
		int panelHeight = 0;
		int groupCount = childMenus.Length;

		panelHeight = groupCount * (10 - 3);
		for (int i = 0; i < groupCount; i++) {
			panelHeight += childMenus[i].Length * 22;
		}
		panelHeight += paddingOffset;
		Vector2 delta = Rect.sizeDelta;
		delta.y = panelHeight;
		Rect.sizeDelta = delta;
    }

	internal void setParent(ActivedMenuChildGUI guiItem) {
		Parent = guiItem;
	}

	private void DrawLine() {
		itemPosition -= 7;
		// Each prefab is loaded on first use and then shared by every panel.
		if (!linePrefab) {
			linePrefab = Global.Data.Get<ActivedMenuLineGUI>("ActiveMenuLine");
		}
		var gui = Instantiate(linePrefab, container);
		gui.Rect.anchoredPosition = new Vector2(0, itemPosition);
	}

	private void DrawMenu(ActivedMenuData[] activedMenuData) {
		for (int i = 0, m = activedMenuData.Length; i < m; i++) {
			DrawMenu(activedMenuData[i]);
		}
	}


	private void DrawMenu(ActivedMenuData data) {
		itemPosition -= 22;
		if (!itemPrefab) {
			itemPrefab = Global.Data.Get<ActivedMenuItemGUI>("ActiveMenuItem");
		}
		var gui = Instantiate(itemPrefab, container);
		gui.Rect.anchoredPosition = new Vector2(0, itemPosition);
		gui.SetData(data);

		gui.SetParent(this);
	}

	private ActivedMenuGUI activeChildMenu;
	internal void ActiveChild(ActivedMenuGUI root) {
		TryDeactiveChildMenu();
		activeChildMenu = root;
	}

	private void TryDeactiveChildMenu() {
		if (activeChildMenu) {
			activeChildMenu.Deactive();
		}
	}

	/// <summary>
	/// Entering any row destroys the open child popup. OnPointerEnter calls this before the row's
	/// own hover handler, which may then open a new popup.
	/// </summary>
	internal void ChildHoveredChanged(ActivedMenuChildGUI menu,bool enable) {
		if (enable) {
			if (activeChildMenu) {
                Destroy(activeChildMenu.gameObject);
			}
		}
	}
	public static ActivedMenuGUI Create(ActivedMenuData[][] data) {
		var ins = Instantiate(Global.Data.Get<ActivedMenuGUI>("ActivedMenu"));
        var top = Global.Param.Get<RectTransform>("top_most_pixelprefect_main_container");
		// SetParent keeps world scale, so the local scale is reset to one under the container; as
		// last sibling the panel draws above the earlier siblings.
		ins.transform.SetParent(top);
		ins.transform.localScale = Vector3.one;
		ins.transform.SetAsLastSibling();
		ins.DrawMenu(data);
        return ins;
	}
}
