using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using TalbevikCor.Unity.UI;
using TalbevikCor.Unity;
using TalbevikCor.Unity.Common;

/// <summary>
/// Single- or multi-select toggle group over a fixed set of toggles. The set comes from the
/// inspector, or from the children at Awake when none is set.
/// </summary>
public class CustomToggleGroup : UIComponent
{
    [SerializeField] private bool m_AllowSwitchOff;

    [SerializeField] private UnityEngine.UI.Toggle[] toggles;
    /// <summary>
    /// Allow all active toggles within the group to be unchecked at the same time.
    /// </summary>
    public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

    [SerializeField]
    private bool m_AllowMultipleOn;

    bool toggleLock;

    /// <summary>
    /// Returns the toggle currently selected within the group.
    /// </summary>
    public UnityEngine.UI.Toggle ActiveToggle {
        get {
            // The first toggle that is on, or null if none is.
            return m_Toggles.Find(x => x.isOn);
        }
    }

    /// <summary>
    /// Returns the toggles in the group that are active.
    /// </summary>
    public IEnumerable<UnityEngine.UI.Toggle> ActiveToggles {
        get {
            return m_Toggles.Where(x => x.isOn);
        }
    }

    /// <summary>
    /// Use this event to register a callback for when one of the toggles in the group becomes active.
    /// </summary>
    public UnityToggleEvent OnToggleChanged = new UnityToggleEvent();

    public CustomToggleGroup() { }
    List<UnityEngine.UI.Toggle> m_Toggles = new List<UnityEngine.UI.Toggle>();

    protected override void Awake()
    {
        Init();
    }

    internal void Init()
    {
        if (toggles == null || toggles.Length == 0) toggles = GetComponentsInChildren<UnityEngine.UI.Toggle>();


        if (toggles.Length == 0)
        {
            MonoBehaviour.print(name + " has no any toggle to do.");
            return;
        }

        // In single mode this keeps exactly one toggle on: the first checked one stays on, later
        // ones are cleared, and toggle 0 is switched on if none was checked. This runs before the
        // listeners are registered, so it raises no group events.
        if (!m_AllowMultipleOn)
        {
            bool found = false;
            for (int i = 0; i < toggles.Length; i++)
            {
                if (found == false)
                    found = toggles[i].isOn;
                else
                    toggles[i].isOn = false;
            }
            if (found == false)
                toggles[0].isOn = true;
        }

        for (int i = 0; i < toggles.Length; ++i)
            RegisterToggle(toggles[i]);
    }

    /// <summary>
    /// Removes every listener on these toggles, including ones added elsewhere, and forgets the
    /// array. m_Toggles keeps its entries.
    /// </summary>
    internal void ClearToggles()
    {
        for (int i = 0; i < toggles.Length; ++i)
            toggles[i].onValueChanged.RemoveAllListeners();
        toggles = null;
    }

    public void SetOnToggle(string toggleName)
    {
        SetOnToggle(GetToggle(toggleName));
    }

    /// <summary>
    /// Turns the given toggle on and all others off without raising the group's callbacks.
    /// </summary>
    /// <param name="toggle">Toggle to turn on.</param>
    public void SetOnToggle(UnityEngine.UI.Toggle toggle)
    {
        // The lock makes every listener return early, so neither the switch-off rule nor
        // OnToggleChanged runs. A null toggle, such as an unknown name, turns all toggles off.
        toggleLock = true;
        for (int i = 0; i < m_Toggles.Count; i++)
            m_Toggles[i].isOn = m_Toggles[i] == toggle;
        toggleLock = false;
    }

    /// <summary>
    /// Validate if the given toggle is registered to the group.
    /// </summary>
    /// <param name="toggle">Toggle.</param>
    private void ValidateToggleIsInGroup(UnityEngine.UI.Toggle toggle)
    {
        // Throws ArgumentException for null or for a toggle that was never registered.
        if (toggle == null || !m_Toggles.Contains(toggle))
            throw new System.ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", new object[2] { toggle, this }));
    }
    /// <summary>
    /// Notify the group that the given toggle is enabled.
    /// </summary>
    /// <param name="toggle">Toggle that is now active.</param>
    public void NotifyToggleOn(UnityEngine.UI.Toggle toggle)
    {
        // Setting isOn fires the listeners. When this is called from a listener the lock is
        // already held, so they return early.
        ValidateToggleIsInGroup(toggle);

        // turn the given toggle on and all others in the group off
        for (var i = 0; i < m_Toggles.Count; i++)
        {
            if (m_Toggles[i] == toggle)
            {
                m_Toggles[i].isOn = true;
                continue;
            }
            else
                m_Toggles[i].isOn = false;
        }
    }

    /// <summary>
    /// Unregister a toggle from the group.
    /// </summary>
    /// <param name="toggle">Toggle to unregister.</param>
    public void UnregisterToggle(UnityEngine.UI.Toggle toggle)
    {
        if (m_Toggles.Contains(toggle))
            m_Toggles.Remove(toggle);
    }
    /// <summary>
    /// Register a toggle with the group.
    /// </summary>
    /// <param name="toggle">Toggle to register.</param>
    public void RegisterToggle(UnityEngine.UI.Toggle toggle)
    {
        if (!m_Toggles.Contains(toggle))
        {
            m_Toggles.Add(toggle);
            var tg = toggle;

            tg.onValueChanged.AddListener((v) =>
            {
                // The lock stops the isOn writes below from re-entering this handler through the
                // other toggles.
                if (toggleLock) return;
                toggleLock = true;

                if (!m_AllowMultipleOn)
                {
                    // In single mode, turning one toggle on clears the others. Turning it off is
                    // undone unless switch-off is allowed. OnToggleChanged fires in both cases,
                    // even when the switch-off was undone.
                    if (v)
                    {
                        NotifyToggleOn(tg);
                    }
                    else if (!allowSwitchOff)
                    {
                        tg.isOn = true;
                    }

                    MonoHelper.TryInvoke(OnToggleChanged, tg);
                }
                else
                {
                    // In multi mode this only blocks unchecking when switch-off is not allowed. No
                    // event is raised.
                    if (!allowSwitchOff && !v)
                        tg.isOn = true;
                }

                toggleLock = false;
            });
        }
    }

    /// <summary>
    /// Finds the toggle in the group with the given name.
    /// </summary>
    /// <returns>The toggle, or <c>null</c> if none has that name.</returns>
    public UnityEngine.UI.Toggle GetToggle(string name)
    {
        // Exact name match. Returns the first match, or null if there is none.
        return m_Toggles.Find((x) => x.name == name);
    }

    /// <summary>
    /// Are any of the toggles on?
    /// </summary>
    /// <returns><c>true</c>, if on was anyed, <c>false</c> otherwise.</returns>
    public bool AnyTogglesOn()
    {
        return ActiveToggle != null;
    }

    /// <summary>
    /// Switch all toggles off.
    /// </summary>
    public void SetAllTogglesOff()
    {
        // Switch-off is allowed for the duration of the loop so the listeners do not turn toggles
        // back on. The old setting is restored afterwards.
        bool oldAllowSwitchOff = m_AllowSwitchOff;
        m_AllowSwitchOff = true;

        for (var i = 0; i < m_Toggles.Count; i++)
            m_Toggles[i].isOn = false;

        m_AllowSwitchOff = oldAllowSwitchOff;
    }
}
