/*
 * Generic list item that shows one asset's name and thumbnail, shows a hover graphic while the
 * pointer is over it, and reports a press to its owning pick window. SetParent must be called
 * before any press, because OnPointerDown calls Select on that window. SetContent fills the title
 * and preview, and Prepare and Recycle switch the object on and off so it can be reused.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IAssetsDrawer<T> : RectMonoBehaviour,
	IRecyclable,
	IPointerEnterHandler,
	IPointerExitHandler,
	IPointerDownHandler,
	IPointerUpHandler
	where T:VisionAsset
{
	
	//file name
	[SerializeField]
	private Text titleText;
	
	//file's thumbnail
	[SerializeField]
	private RawImage previewImage;
	
	//calling back
	protected IAssetPickWindow<T> parent;
	
	[SerializeField]
	private Graphic pointerEnterGraphic;
	
	[SerializeField]
	private Graphic selectedMark;
	
	//asset
	private T targetAsset;

	public virtual T ActiveSource => targetAsset;

	public void SetContent(T content)
	{
		// Stores the asset first, because OnContentwasSet reads the name and thumbnail from this
		// field, not from the argument.
		targetAsset = content;
		OnContentwasSet();
	}

	private void SetPreviewImage(Texture thumbnail)
	{
		if (previewImage)
		{
			previewImage.texture = thumbnail;
			// Resizes the image to the texture's pixel size, so the item's layout follows each
			// thumbnail.
			previewImage.SetNativeSize();
		}
	}

	private void SetTitleText(string title)
	{
		if (titleText)
		{
			this.titleText.text = title;
		}
	}

	protected virtual void OnContentwasSet()
	{
		SetTitleText(targetAsset.Name);
		SetPreviewImage(targetAsset.thumbnail);
	}

	/// <summary>
	/// refresh asset info and repaint
	/// </summary>
	public virtual void Refresh()
	{
		
	}

	internal void SetParent(IAssetPickWindow<T> window)
	{
		this.parent = window;
	}

	internal void MarkSelect(bool v)
	{
		selectedMark.gameObject.SetActive(v);
	}

	public virtual void Prepare()
	{
		gameObject.SetActive(true);
	}

	public virtual void Recycle()
	{
		gameObject.SetActive(false);
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		pointerEnterGraphic.gameObject.SetActive(true);
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		pointerEnterGraphic.gameObject.SetActive(false);
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		parent.Select(this);
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
	}
}
