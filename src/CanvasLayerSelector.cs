/*
 * Canvas editor that, while a canvas is being edited, hit-tests the mouse each Run against every
 * graphic under the active canvas, highlights the topmost hit and selects it on click. Hit testing
 * continues only if the last press began while the mask graphic reported the pointer over it.
 * Shift toggles the first hit in the multi-selection list; without Shift the first hit becomes the
 * active object. Delete marks the selected graphics destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CanvasLayerSelector : editorbase
{
    CanvasLayerSelection selection;
    bool allowClickSelect;
    public CanvasLayerSelector(CanvasLayerSelection selection)
    {
        EditorName = "2D画布选择器 (CanvasLayerSelector)";
        this.selection = selection;
    }

    public override bool Delete()
    {
        // The Unity truth test sends null or destroyed entries to the warning branch; the method
        // returns true in every case.
        foreach (VisionGraphicBehaviour item in selection.objects)
        {
            if (item)
            {
                item.SetMarkAsDestroyed(true);
                selection.objects = new Object[0];
            }
            else
            {
                Debug.LogWarning("obj not an VisionGraphicBehaviour type");
            }
        }
        return true;
    }

    public override void Run()
    {
        if (!CanvasLayerEditor.isCanvasActiveEditing)
        {
            return;
        }

        if (UserInputUtility.GetDown(0))
        {
            // Latched on mouse down and kept until the next press, so highlighting and clicking
            // depend on where the press started.
            allowClickSelect = VisionMaskGraphic3D.pointerStay;
        }
        if (allowClickSelect)
        {
            VisionEditor.Editor.Get<CanvasLayerEditor>();
            VisionGraphicBehaviour[] components
                = CanvasLayerEditor.ActiveCanvas.GetComponentsInChildren<VisionGraphicBehaviour>();
            // The pointer is converted to full-screen coordinates and tested with the main camera.
            Vector2 componentPointer = UserInputUtility.ViewPortPointToFullScreen(Input.mousePosition);
            Camera normalCamera = Camera.main;
            List<VisionGraphicBehaviour> hitComponents = new List<VisionGraphicBehaviour>(components);
            hitComponents.RemoveAll(g => !g.Raycast(componentPointer, normalCamera));
            // Sorted by descending sibling index, so the first hit is the one with the highest
            // index. The comparison only orders graphics that share a parent.
            hitComponents.Sort((a, b) => SortItByHierarchyIndex(b, a));
            // After sorting, index 0 is the topmost hit; with no hits the highlight is cleared.
            if (hitComponents.Count > 0)
                HighLightObject(hitComponents[0]);
            else
                HighLightDisable();

            if (UserInputUtility.Click)
            {
                OutHitList(hitComponents);
                SelectObjects(hitComponents.ToArray());
            }
        }
    }

    void OutHitList(List<VisionGraphicBehaviour> lst)
    {

    }

    public void ClearSelection()
    {
        // An empty array always reaches the non-Shift branch, so this clears the active object
        // even with Shift held.
        SelectObjects(new VisionGraphicBehaviour[0]);
    }

    void HighLightDisable()
    {
        CanvasLayerEditor.Instance.SetHightlight(null);
    }

    private void HighLightObject(VisionGraphicBehaviour com)
    {
        // The active object is not highlighted again.
        if (selection.activeObject != com)
            CanvasLayerEditor.Instance.SetHightlight(com);
    }

    int SortItByHierarchyIndex(VisionGraphicBehaviour x, VisionGraphicBehaviour y)
    {
        return x.transform.GetSiblingIndex().CompareTo(y.transform.GetSiblingIndex());
    }

    private void SelectObjects(VisionGraphicBehaviour[] behaviours)
    {
        // Shift-click toggles membership: with objects [A], hitting A gives [] and hitting B gives
        // [A, B]. Shift with no hits falls to the else branch and clears the active object.
        if (UserInputUtility.Shift && behaviours.Length > 0)
        {
            List<Object> objects = new List<Object>(selection.objects);
            VisionGraphicBehaviour beh = behaviours[0];
            if (objects.Contains(beh))
            {
                objects.Remove(beh);
            }
            else
            {
                objects.Add(beh);
            }
            selection.objects = objects.ToArray();
        }
        else
        {
            if (behaviours.Length != 0)
                selection.activeObject = behaviours[0];
            else
                selection.activeObject = null;
        }
    }


}
