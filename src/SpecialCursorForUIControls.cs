/*
 * Drives the cursor for UI controls: a pointing hand when the control can be used and a stop hand
 * when it cannot. Start picks one control on the same object and stores a delegate that reads its
 * interactable flag. If no known control is present, the delegate reads whether the object is
 * active in the hierarchy instead. Ownership of the static single field follows the same enter,
 * exit, disable and destroy rules as SpecialCursor.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class SpecialCursorForUIControls : MonoBehaviour, IPointerEnterHandler, ICursorDriver, IPointerExitHandler
{
    private static SpecialCursorForUIControls single;
    public string DriverName => name;

    public bool InControl
    {
        get
        {
            return single && single == this;
        }
    }

    /// <summary>
    /// Assigned only in Start, so GetCursor requires Start to have run first.
    /// </summary>
    private Func<bool> GetInterableState;

    /// <summary>
    /// The checks run in a fixed order and stop at the first match. For example, an object with
    /// both a Button and a Toggle reads the Button's interactable flag.
    /// </summary>
    void Start()
    {
        Button btn = GetComponent<UnityEngine.UI.Button>();
        if (btn)
        {
            GetInterableState = () => btn.interactable;
            return;
        }
        UIButton vbtn = GetComponent<UIButton>();
        if (vbtn)
        {
            GetInterableState = () => vbtn.interactable;
            return;
        }
        TalbevikCor.Unity.UI.UserButton btncst = GetComponent<TalbevikCor.Unity.UI.UserButton>();
        if (btncst)
        {
            GetInterableState = () => btncst.interactable;
            return;
        }
        Toggle toggle = GetComponent<Toggle>();
        if (toggle)
        {
            GetInterableState = () => toggle.interactable;
            return;
        }
        Slider sldier = GetComponent<Slider>();
        if (sldier)
        {
            GetInterableState = () => sldier.interactable;
            return;
        }
        Dropdown dropdown = GetComponent<Dropdown>();
        if (dropdown)
        {
            GetInterableState = () => dropdown.interactable;
            return;
        }
        TMPro.TMP_Dropdown dropdowntmp = GetComponent<TMPro.TMP_Dropdown>();
        if (dropdowntmp)
        {
            GetInterableState = () => dropdowntmp.interactable;
            return;
        }
        TMPro.TMP_InputField inpputtmp = GetComponent<TMPro.TMP_InputField>();
        if (inpputtmp)
        {
            GetInterableState = () => inpputtmp.interactable;
            return;
        }
            // When no known control is found, being active in the hierarchy counts as usable.
            GetInterableState = () => gameObject.activeInHierarchy;
    }

    public CursorType GetCursor()
    {
        // The state is read on each call, so a control that becomes non-interactable switches to
        // Hand_Stop at the next query.
        if (GetInterableState())
        {
            return CursorType.Hand_Point;
        }
        else return CursorType.Hand_Stop;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        single = this;

        CustomCursor.RegisterController(this);
    }

    void OnDisable()
    {
        if (single == this)
        {
            single = null;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (single == this)
        {
            single = null;
        }
    }

    private void OnDestroy()
    {
        if (single == this)
        {
            single = null;
        }
    }
}
