/*
 * One menu entry: SetItem shows the entry's text and optional icon and stores its action, and
 * disables and fades the entry when it is marked disabled or has no action. Prepare and Recycle
 * show and hide the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisionPopupMenuItem : MonoBehaviour, IRecyclable
{
    [SerializeField]
    private Image logoImg;
    [SerializeField]
    private Text txtField;

    System.Action onclick;

    private Button btn;

    void NotifyPopupClose()
    {
        VisionPopupMenu.Close();
    }

    public void SetItem(popupmenudata data)
    {
        onclick = data.action;
        logoImg.gameObject.SetActive(data.sprite != null);
        logoImg.sprite = data.sprite;
        txtField.text = data.txt;

        // Listeners are added only on first use because the instance is reused; they read onclick
        // at click time, so later SetItem calls take effect.
        if (!btn)
        {
            btn = GetComponent<Button>();
            btn.onClick.AddListener(() => { onclick?.Invoke(); });
            btn.onClick.AddListener(NotifyPopupClose);
            txtField.supportRichText = true;
        }

        Color color = txtField.color;

        if (data.disabled || data.action == null)
        {
            btn.interactable = false;
            color.a = 0.65f;
        }
        else
        {
            btn.interactable = true;
            color.a = 1;
        }
        txtField.color = color;
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }
}
