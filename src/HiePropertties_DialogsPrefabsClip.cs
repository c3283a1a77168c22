/*
 * One selectable dialog preset entry, driven by a Toggle on the same GameObject. SetDialog stores
 * the dialog and shows a sprite looked up by the dialog's name with a fixed prefix, at native size
 * and centred on its anchor. When the toggle turns on, the stored callback receives that name.
 * SetSelectedMatch only switches the toggle on, which also runs the callback if the toggle was off
 * and Start has attached the listener.
 */
using TalbevikCor;
using System;
using UnityEngine;
using UnityEngine.UI;
public class HiePropertties_DialogsPrefabsClip : MonoBehaviour, IRecyclable
{
    [SerializeField]
    private Image previewImage;
    private CharacterDialog reference;
    private Action<string> callback;

    void Start()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(dialogValueChanged);
    }

    private void dialogValueChanged(bool arg0)
    {
        if (arg0)
        {
            callback?.Invoke(reference.name);
        }
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    internal void SetDialog(CharacterDialog dialog)
    {
        reference = dialog;
        var spriteName = "_t_sp_dialog_" + dialog.name;
        Sprite sprite = Global.Data.GetSpriteByName(spriteName);
        previewImage.sprite = sprite;
        previewImage.SetNativeSize();
        previewImage.rectTransform.anchoredPosition = Vector2.zero;
    }

    internal void SetDialogSelectCallback(Action<string> callback)
    {
        this.callback = callback;
    }

    internal void SetSelectedMatch(string dialogID)
    {
        // A non-matching ID never turns the toggle off.
        if (string.Equals(dialogID, reference.name))
        {
            GetComponent<Toggle>().isOn = true;
        }
    }
}
