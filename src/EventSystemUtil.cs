/*
 * Runs a UI raycast through the current EventSystem for a pointer and caches the hits per frame,
 * so repeated queries in one frame share a single RaycastAll call; Create builds a left-button
 * pointer at the current mouse position to pass in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemUtil
{
    List<RaycastResult> m_lst = new List<RaycastResult>();
    /// <summary>
    /// Frame number of the last raycast, compared with Time.frameCount to decide whether m_lst is
    /// still current.
    /// </summary>
    private int casttime;

    public int UpdatedFrame => casttime;

    public List<RaycastResult> Result => m_lst;

    public GameObject[] GetEventSystemCastGameobjects(PointerEventData data)
    {
        return new GameObject[GetEventSystemCastreuslts(data).Length];
    }

    public RaycastResult[] GetEventSystemCastreuslts(PointerEventData data)
    {
        // The cache is keyed only on the frame, not on data, so a second pointer queried in the
        // same frame gets the first pointer's hits.
        if (casttime == Time.frameCount)
        {
            return m_lst.ToArray();
        }

        casttime = Time.frameCount;

        var system = GetEventSystem();
        m_lst.Clear();
        system.RaycastAll(data, m_lst);
        return m_lst.ToArray();
    }

    public EventSystem GetEventSystem()
    {
        return EventSystem.current;
    }

    public static PointerEventData Create()
    {
        PointerEventData dat = new PointerEventData(UnityEngine.EventSystems.EventSystem.current)
        {
            button = PointerEventData.InputButton.Left,
        };

        dat.position = dat.pressPosition = UserInputUtility.MousePosition;
        return dat;
    }
}
