/*
 * Editor extension that registers a window type named ProRuntimeEditor with the runtime editor's
 * window manager during OnInit, and adds a menu command that opens it. The name string passed to
 * RegisterWindow and CreateWindow must match, and OnInit has to run before Open can create the
 * window.
 */
using Battlehub.RTCommon;
using Battlehub.RTEditor;
using Battlehub.UIControls.DockPanels;
using Battlehub.UIControls.MenuControl;
using UnityEngine;

namespace Evravel.RT
{

    [MenuDefinition(0)]
    public class RegisterProRuntimeEditorWindow : EditorExtension
    {
        [SerializeField]
        private string m_header = "ProRuntimeEditor";

        [SerializeField]
        private GameObject m_prefab;

        [SerializeField]
        private Sprite m_icon;

        [SerializeField]
        private int m_maxWindows = -1;

        [SerializeField]
        private bool m_isDialog = false;

        protected override void OnInit()
        {
            base.OnInit();
            IOC.Resolve<IWindowManager>().RegisterWindow("ProRuntimeEditor", m_header, m_icon, m_prefab, m_isDialog, m_maxWindows);
        }

        [MenuCommand("MenuWindow/ProRuntimeEditor", "", false)]
        public void Open()
        {
            IOC.Resolve<IWindowManager>().CreateWindow("ProRuntimeEditor", true, RegionSplitType.None, 0.3f);
        }
    }
}
