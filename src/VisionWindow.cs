/*
 * A window that opens and closes by activating its own object and reports each change through
 * OnWindowStateChanged. It finds a parent VisionWindowMask in Awake. Opening a window with such a
 * parent turns the mask on, and closing one asks the mask to check whether any window is still
 * open.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VisionWindow : MonoBehaviour
{
    [SerializeField]
    private Button CloseButton;
    [SerializeField]
    private Text TitleText;

    /// <summary>
    /// Found once in Awake; it only gates the static mask calls, which act on the static mask
    /// instance.
    /// </summary>
    private VisionWindowMask parent;

    public string Title
    {
        get { return TitleText?.text; }
        set
        {
            if (TitleText)
            {
                TitleText.text = value;
            }
        }
    }
    protected virtual void Awake()
    {
        CloseButton?.onClick.AddListener(closeWindow);
        parent = GetComponentInParent<VisionWindowMask>();
    }
    public void Close()
    {
        closeWindow();
    }
    public void Open()
    {
        openWindow();
    }
    protected virtual void closeWindow()
    {
        // Deactivated before the mask check, so this window no longer counts as open.
        gameObject.SetActive(false);
        OnWindowStateChanged?.Invoke(false);
        if (parent)
        {
            VisionWindowMask.CheckSetOff();
        }
    }

    protected virtual void openWindow()
    {
        gameObject?.SetActive(true);
        OnWindowStateChanged?.Invoke(true);
        if (parent)
        {
            VisionWindowMask.SetOn();
        }
    }
    /// <summary>
    /// Raised with true on open and false on close, after the activation change.
    /// </summary>
    public VisionWindowEvent OnWindowStateChanged = new VisionWindowEvent();
}
public class VisionWindowEvent : UnityEvent<bool>
{

}
