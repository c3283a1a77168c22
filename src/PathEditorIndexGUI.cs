/*
 * Keeps one pooled index item for each agent reported by Editor3D_RolePath.GetActivedAgents, and
 * tracks which agent the pointer is over. A static singleton, set in Awake, backs the static
 * Activated, Clear, SetActive and GetIndexOf calls. Each Update compares the agent list with the
 * map. It recycles items whose agents are gone, binds new items to new agents and refreshes every
 * shown item. While the panel is active, it also runs the hover test.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathEditorIndexGUI : RectMonoBehaviour
{
   
        static PathEditorIndexGUI singleton;

        [SerializeField] DataStruct ds;

        Dictionary<w2sRoleNavPointAgent, PathEditorIndexItem> map = new Dictionary<w2sRoleNavPointAgent, PathEditorIndexItem>();

        public static bool Activated
        {
            get
            {
                return singleton && singleton.gameObject.activeInHierarchy;
            }
        }

        protected override void Awake()
        {
            singleton = this;
        }

        protected override void Start()
        {
            this.gameObject.SetActive(false);
            ds.prefab.gameObject.SetActive(false);
        }

        void Update()
        {
            var items = Editor3D_RolePath.GetActivedAgents();

            // Example: map keys {A,B} and items {B,C} give dyremovables {A}. RemoveAll then leaves
            // items as {C}, so only newcomers get a fresh item.
            var removables = new List<w2sRoleNavPointAgent>(map.Keys);
            var dyremovables = removables.FindAll(obj => !items.Contains(obj));

            items.RemoveAll(removables.Contains);

            foreach (var item in dyremovables)
            {
                var dyremove = map[item];
                ds.alreadyDisplay.Remove(dyremove);
                dyremove.Recycle();
                ds.freeToUse.Push(dyremove);
                map.Remove(item);
            }

            foreach (var item in items)
            {
                var newer = ds.GetT();
                ds.alreadyDisplay.Add(newer);
                newer.Prepare();
                newer.bind(item);
                map.Add(item, newer);
            }

            foreach (var item in ds.alreadyDisplay)
            {
                item.Refresh();
            }
        if (this.gameObject.activeInHierarchy)
        {

            doItemHitTest();
        }

    }

    static void doItemHitTest()
    {
        VAEditor.SetRaycastTargets(singleton.map.Keys);
        var hited = VAEditor.GetPointerHitedObject();
        w2sRoleNavPointAgent agi = null;
        if (hited)
        {
            agi = hited as w2sRoleNavPointAgent;
            
        }
        // Acts only when the hovered agent changes: the old one gets hitTestExit and the new one
        // gets hitTestEnter, and both are marked for a material refresh.
        if(agi != w2sRoleNavPointAgent.PointerHited)
        {
            w2sRoleNavPointAgent.PointerHited?.hitTestExit();
            w2sRoleNavPointAgent.PointerHited?.SetMatDirty();
            w2sRoleNavPointAgent.PointerHited = agi;
            w2sRoleNavPointAgent.PointerHited?.hitTestEnter();
            w2sRoleNavPointAgent.PointerHited?.SetMatDirty();
        }
    }

    protected override void OnDisable()
    {
        // Leaves no agent marked as hovered while the panel is disabled.
        w2sRoleNavPointAgent.PointerHited?.SetMatDirty();
        w2sRoleNavPointAgent.PointerHited = null;
    }

    internal static void Clear()
    {
        singleton.gameObject.SetActive(false);
    }

    internal static void SetActive()
    {
        singleton.gameObject.SetActive(true);
    }

    internal static int GetIndexOf(w2sRoleNavPointAgent obj)
    {
        return Editor3D_RolePath.IndexOf(obj);
    }

    [System.Serializable]
    class DataStruct : UIPanelDataStruct<PathEditorIndexItem>
    {

    }

}
