/*
 * Keeps exactly one button of a group current. The current button is tinted Actived and the others
 * Disabled, and each selection fires OnValueChanged with the button's name. Awake wires the clicks
 * and selects the first button.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.UI;
public class ToggleButtons : MonoBehaviour
{
    public Button Current;
    [SerializeField] Button[] Buttons;
    [SerializeField] Color Actived;
    [SerializeField] Color Disabled;

    [SerializeField] private UnityStringEvent m_OnValueChanged = (null);
    /// <summary>
    /// Created lazily, so listeners can be added even when nothing was serialized.
    /// </summary>
    public UnityStringEvent OnValueChanged { get { if (m_OnValueChanged == null) { m_OnValueChanged = new UnityStringEvent(); } return m_OnValueChanged; } set { m_OnValueChanged = value; } }


    private void Awake()
    {
        foreach (Button item in Buttons)
        {
            // Each foreach iteration captures its own button, so every listener selects the button
            // it was attached to.
            item.onClick.AddListener(() => BtnOnClick(item));
        }
        // Selecting during Awake also fires OnValueChanged once.
        SetIndex(0);
    }

    public void SetString(string buttonName)
    {
        // An unknown name falls back to the first button.
        var find = Buttons[0];
        foreach (Button btn in Buttons)
        {
            if (btn.name == buttonName)
            {
                find = btn;
                break;
            }
        }

        BtnOnClick(find);
    }

    public void SetIndex(int index)
    {
        // Clamps the index: -3 becomes 0, and 7 with four buttons becomes 3. At least one button
        // is needed.
        if (index < 0)
        {
            index = 0;
        }
        if (index >= Buttons.Length)
        {
            index = Buttons.Length - 1;
        }
        BtnOnClick(Buttons[index]);
    }


    private void BtnOnClick(Button btn)
    {
        Current = btn;
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i] == Current)
            {
                Active(Current);
            }
            else
            {
                Disable(Buttons[i]);
            }
        }
        // Fires even when the already current button is clicked again.
        MonoHelper.TryInvoke(OnValueChanged, Current.name);
    }

    private void Disable(Button button)
    {
        button.image.color = Disabled;
    }

    private void Active(Button current)
    {
        current.image.color = Actived;
    }
}
