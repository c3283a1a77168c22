/*
 * Turns a drawn line into one box collider per segment and, while active, raycasts the mouse ray
 * against those colliders every Update. Nodes come from a pool whose inactive template is made in
 * Awake. UpdatePhysic recycles the previous set and builds one node for each pair of points i and
 * i+1, and Clear stops the raycasting. When the ray hits a segment and no agent is hovered, the
 * add-agent cursor is shown, and a press of button 0 inserts a key between that segment's two
 * indices through Editor3D_RolePath.RoleRenderer.Insert.
 */
using TalbevikCor.Unity;
using TalbevikCor.Unity.Common;
using UnityEngine;

public class RoleNaviPathPhysics : MonoBehaviour
{
    bool activeCastTool;
    bool activeCursorGraphic;

    void Awake()
    {

        ds.prefab = createPrefab();
        ds.prefab.gameObject.SetActive(false);


    }

    private void Update()
    {
        if (activeCastTool)
        {
            runRaycastDetails();
        }
    }

    private void runRaycastDetails()
    {
        var ray = UserInputUtility.mainCameraToScreenPointRay;
        foreach (var item in ds.alreadyDisplay)
        {

            RaycastHit hit;
            if (item.IntersectRay(ray, out hit))
            {
                if (!w2sRoleNavPointAgent.AnyItemHited)
                {
                    activeCursorGraphic = true;
                    CursorGraphic.instance.SetActive("addagent");
                    if (UserInputUtility.GetDown(0))
                    {
                        Editor3D_RolePath.RoleRenderer.Insert(item.StartIndex, item.EndIndex, hit);

                    }
                }
                // Returns on the first segment hit, even when an agent is hovered, so later
                // segments are not tested and the cursor state is left unchanged.
                return;
            }
        }

        // Reached only when no segment was hit. It hides the cursor once, and activeCursorGraphic
        // keeps it from being hidden again every frame.
        if (activeCursorGraphic)
        {
            CursorGraphic.instance.SetDeActive("addagent");
            activeCursorGraphic = false;
        }

    }

    Node createPrefab()
    {

        var ob = new GameObject("[Node_PHYSIC] prefab");
        ob.transform.SetParent(this.transform);
        return ob.AddComponent<Node>();
    }

    DataStruct ds = new DataStruct();

    class DataStruct : UIPanelDataStruct<Node>
    {
    }
    private class Node : VisionRaycastComponent<Node>, IRecyclable
    {
        public BoxCollider BoxCollider
        {
            get
            {
                if (!m_boxCollider)
                {
                    m_boxCollider = MonoHelper.RawComponent<BoxCollider>(this.gameObject);
                }
                return m_boxCollider;
            }
        }

        private BoxCollider m_boxCollider;

        public void Prepare()
        {
            gameObject.SetActive(true);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
        }

        internal void SetNor(Vector3 start, Vector3 end, float wid)
        {
            var dir = end - start;
            // The box is wid wide and wid tall, and as long as the segment. It is centred at the
            // midpoint and turned so its local Z points at end. Example: start (0,0,0), end
            // (0,0,4) and wid 0.1 give size (0.1,0.1,4) at (0,0,2).
            var size = new Vector3(wid, wid, dir.magnitude);
            BoxCollider.size = size;
            transform.position = (end + start) / 2;
            transform.LookAt(end);

        }

        public override bool IntersectRay(Ray ray, out RaycastHit hitinfo)
        {
            return BoxCollider.Raycast(ray, out hitinfo, float.PositiveInfinity);
        }

        internal int StartIndex;
        internal int EndIndex;
    }

    internal void Clear()
    {
        activeCastTool = false;
        ds.ClearAlreadyDisplay();
    }

    internal void UpdatePhysic(LineRenderer line)
    {
        activeCastTool = true;
        ds.ClearAlreadyDisplay();
        var count = line.positionCount;

        // Every box uses the line's start width.
        var wid = line.startWidth;
        // A line of count points gives count-1 segments. With fewer than two points no nodes are
        // made, yet activeCastTool is still on.
        for (int i = 0; i < count - 1; i++)
        {
            var start = line.GetPosition(i);
            var next = line.GetPosition(i + 1);
            var nn = ds.GetT();
            nn.name = string.Format("[NodePhy] {0}-{1}", i, i + 1);
            nn.StartIndex = i;
            nn.EndIndex = i + 1;
            ds.alreadyDisplay.Add(nn);
            nn.Prepare();
            nn.SetNor(start, next, wid);
        }

    }
}
