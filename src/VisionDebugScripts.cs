/*
 * Debug helper with two keyboard shortcuts: backquote flips displaygui, and Shift+L gathers every
 * UI object under the mouse from an EventSystem raycast and shows their names in a topmost message
 * box. OnGUI draws a small toggle panel inside the padded DisplayArea or DisplayAreamin, but only
 * when ignoregui is off; with it on, only a blank label is drawn.
 */
using TalbevikCor.Unity;

using System.Collections.Generic;


using UnityEngine;


using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using YamlDotNet.Serialization;
using System.Text;
using Newtonsoft.Json;
using LitJson;

using Object = UnityEngine.Object;

public class VisionDebugScripts : MonoBehaviour
{

    [SerializeField] private bool ignoregui = true;

    [SerializeField] Rect DisplayArea;
    [SerializeField] Rect DisplayAreamin;
    [SerializeField] Texture bgA;
    [SerializeField] Texture bgB;

    [SerializeField] RectOffset DisplayPadding;





    public int maxCount = 5;



    private int scaleFactor = 1;
    private bool displaygui = false;



    #region unity methods
    private void Awake()
    {
        InitDebugModule();
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            displaygui = !displaygui;
        }

        // GetKey for Shift but GetKeyDown for L, so holding Shift fires once per press of L.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.L))
        {
            TookSnapEventSystemHit();
        }


    }

    void TookSnapEventSystemHit()
    {


        var can = new List<RaycastResult>();
        // Names are listed one per line in the order RaycastAll returns them.
        EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position=Input.mousePosition }, can);
        var sb = new StringBuilder();
        foreach (var item in can)
        {
            sb.AppendLine(item.gameObject.name);
        }

        TalbevikCor.Win32.MessageBox.ShowTopMost(sb.ToString(), "测试检测鼠标(Shift+L)");
    }

    private void OnGUI()
    {
        if (ignoregui)
        {
            GUILayout.Label(" ");
            return;
        }

        if (displaygui)
        {
            GUILayout.BeginArea(DisplayArea, bgA);
        }
        else
        {
            GUILayout.BeginArea(DisplayAreamin, bgB);
        }

        var start = new Vector2(DisplayPadding.left, DisplayPadding.top);
        // Inner size is the outer size minus both paddings, e.g. a 200x100 area with padding 10 on
        // every side gives 180x80 placed at (10,10).
        var delta = new Vector2(DisplayPadding.left + DisplayPadding.right, DisplayPadding.top + DisplayPadding.bottom);
        if (displaygui)
        {
            delta = DisplayArea.size - delta;
        }
        else
        {
            delta = DisplayAreamin.size - delta;
        }

        GUILayout.BeginArea(new Rect(start, delta));

        // The toggle writes back into displaygui, so clicking it has the same effect as the
        // backquote key.
        displaygui = GUILayout.Toggle(displaygui, "<color=black>" + (displaygui ? "关闭DEBUG" : "显示 ('~')") + "</color>");


        GUILayout.EndArea();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Maps asserts, errors and exceptions to red, warnings to orange and everything else to black,
    /// as rich-text color names.
    /// </summary>
    string GetColorOfType(LogType type)
    {
        switch (type)
        {
            case LogType.Assert:
            case LogType.Error:
            case LogType.Exception:
                return "red";
            case LogType.Warning:
                return "orange";
            case LogType.Log:
                return "black";
            default:
                return "black";

        }
    }

    #endregion

    #region user function


    void InitDebugModule()
    {
    }


    void OnDestroy()
    {
    }
    void KillThisApplication()
    {
        Object.DestroyImmediate(gameObject);
    }
    #endregion
}
