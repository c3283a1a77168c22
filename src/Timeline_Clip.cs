/*
 * Base clip view that tracks pointer hover and press state, colors its main graphic by its
 * interactable flag, and forwards press and drag events to the content editor GUI. State changes
 * only set a flag. FixedUpdate later publishes the hover highlight through ContentEditorHover, at
 * most once per pending change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Timeline_Clip : RectMonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// 用于颜色变灰功能
	/// </summary>
	[SerializeField]
	[Tooltip("用于颜色变灰功能")]
	private Graphic mainGraphic;

	[SerializeField]
	protected InteractableGraphicColor colors = InteractableGraphicColor.GetDefault();

	bool m_Interactable = true;

	public bool Interactable
	{
		get
		{
			return m_Interactable;
		}

		set
		{
			m_Interactable = value;
			InteractableStatusChanged();
		}
	}
	protected void SetColor(Color val)
	{
		colors.Normal = val;
		onInterableChangedResetMainGraphicColor();
	}
	private void onInterableChangedResetMainGraphicColor()
	{
		// The graphic is looked up on this object when not assigned; with none found, colors are
		// not applied.
		if (!mainGraphic)
		{
			mainGraphic = GetComponent<Graphic>();
		}

		if (!mainGraphic) return;

		mainGraphic.color = Color.white;
		if (Interactable)
		{
			mainGraphic.color = colors.Normal;
		}
		else
		{
			mainGraphic.color = colors.Disabled;
		}
	}
	protected virtual void InteractableStatusChanged()
	{
		if (m_Interactable)
		{
			EnableInteractable();
		}
		else
		{
			DisableInteractable();
		}
		onInterableChangedResetMainGraphicColor();
	}

	protected virtual void EnableInteractable()
	{

	}

	protected virtual void DisableInteractable()
	{

	}



	protected virtual void onClick()
	{
	}
	private GraphicStateBase m_MyState = new GraphicStateBase() { isActived = true };
	public GraphicStateBase State
	{
		get
		{
			return m_MyState;
		}
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		m_MyState.isHovered = true;
		UpdateSelectableGraphic();
	}
	public virtual void OnPointerExit(PointerEventData eventData)
	{
		m_MyState.isHovered = false;
		UpdateSelectableGraphic();
	}

	/// <summary>
	/// Starts true so the first FixedUpdate publishes the initial state.
	/// </summary>
	bool isGraphicStateChanged = true;
	private void UpdateSelectableGraphic()
	{
		isGraphicStateChanged = true;
	}

	/// <summary>
	/// Beginning a drag selects the clip, forwards a press and drag move to the editor GUI, and
	/// marks this object as the one being dragged.
	/// </summary>
	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		onClick();
		ContentEditor.Singleton.gui.OnPointerDown(eventData);
		ContentEditor.Singleton.gui.DragMove();
		Info.currentDragGameobject = gameObject;
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
		ContentEditor.Singleton.gui.OnDrag(eventData);
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		ContentEditor.Singleton.gui.OnPointerUp(eventData);
		// The drag owner is cleared only when this object holds it.
		if (Info.currentDragGameobject && Info.currentDragGameobject.Equals(gameObject))
		{
			Info.currentDragGameobject = null;
		}

		ContentEditor.Singleton.GuiDragEnd();
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		m_MyState.isPressed = true;
		UpdateSelectableGraphic();
		ContentEditor.Singleton.gui.OnPointerDown(eventData);
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		m_MyState.isPressed = false;
		UpdateSelectableGraphic();
		ContentEditor.Singleton.gui.OnPointerUp(eventData);
	}
	void FixedUpdate()
	{
		if (isGraphicStateChanged)
		{
			// While dragging, the flag stays set, so the state is published once the drag ends.
			if (State.isDraging) return;

			// The highlight shows only when hovered, not pressed, and no child reports itself lit.
			bool anyGraphicShoudDisplay = shouldGraphicDisplay() && !AnyChildHasLighted();
			ContentEditorHover.Editor.UpdateState(this, anyGraphicShoudDisplay, State);
			isGraphicStateChanged = false;
		}
	}

	protected virtual bool AnyChildHasLighted()
	{
		return false;
	}

	private bool shouldGraphicDisplay()
	{
		return State.isHovered && !State.isPressed;
	}
}
