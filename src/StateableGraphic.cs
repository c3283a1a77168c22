/*
 * Sets a Graphic's color from a serialized list of named colors when SetColor is called with a
 * state name. The first lookup of each name searches the list and caches the color it finds; later
 * calls with that name use the cache. Unknown names leave the color unchanged and are not cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

[RequireComponent(typeof(Graphic))]
public class StateableGraphic : MonoBehaviour
{
    [SerializeField]
    NamedColor[] Colors;
    [Serializable]
    public struct NamedColor
    {
        public string Name;
        public Color Color;
    }

    /// <summary>
    /// The Graphic is fetched lazily and fetched again if the cached reference has been destroyed.
    /// </summary>
    Graphic m_Graphic; public Graphic Graphic { 
        get{
        if(!m_Graphic){
        m_Graphic = GetComponent<Graphic>();
        }
            return m_Graphic;
        }
    }
    /// <summary>
    /// Created on the first SetColor call; edits made to Colors afterwards are not seen for names
    /// that are already cached.
    /// </summary>
    System.Collections.Generic.IDictionary<string,Color> requested;
    public void SetColor(string state)
    {
        if (requested == null)
            requested = new System.Collections.Generic.Dictionary<string, Color>();
        if (requested.ContainsKey(state))
        {
            Graphic.color = requested[state];
            return;
        }

        // A linear search with exact, case-sensitive string comparison; when names repeat, the
        // first entry wins.
        for (int i = 0; i < Colors.Length; i++)
        {
            if (Colors[i].Name.Equals(state))
            {
                Graphic.color = Colors[i].Color;
                requested.Add(state, Colors[i].Color);
                return;
            }
        }
    }

}
