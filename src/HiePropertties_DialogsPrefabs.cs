/*
 * Lists dialog presets as pooled clip entries and relays a selection back to the parent drawer.
 * UpdatePrefabView calls Start itself, so the pool is set up even if Unity has not run Start yet.
 * It then returns the previous entries to the pool, draws one entry per dialog in list order, and
 * gives each entry the selection callback. SetCurrentActived turns on the entry whose dialog name
 * matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class HiePropertties_DialogsPrefabs : MonoBehaviour
{
    private class dataStruct : UIPanelDataStruct<HiePropertties_DialogsPrefabsClip> { }

    [SerializeField]
    private HiePropertties_DialogsPrefabsClip prefab;
    private bool isRunStart;
    private GaldaNixDrawer_DialogPresets parent;
    private dataStruct ds = new dataStruct();

    void Start()
    {
        // The isRunStart guard makes the setup run once, whether Unity or UpdatePrefabView calls
        // it first; the template is hidden so only pooled copies show.
        if (isRunStart) { return; }
        isRunStart = true;
        ds.prefab = prefab;
        prefab.gameObject.SetActive(false);
    }

    internal void SetParent(GaldaNixDrawer_DialogPresets parent)
    {
        this.parent = parent;
    }

    internal void UpdatePrefabView(List<CharacterDialog> prefabs)
    {
        Start();
        ds.ClearAlreadyDisplay();
        var totalCount = prefabs.Count;
        for (int i = 0; i < totalCount; i++)
        {
            drawPrefab(prefabs[i]);
        }
        foreach (var item in ds.alreadyDisplay)
        {
            item.SetDialogSelectCallback(SetActiveDialog);
        }
    }

    internal void SetCurrentActived(string dialogID)
    {
        foreach (var item in ds.alreadyDisplay)
        {
            item.SetSelectedMatch(dialogID);
        }
    }

    private void SetActiveDialog(string dialogId)
    {
        parent.SetCurrentNewDialogStyle(dialogId);
    }

    void OnDisable()
    {
        // Disabling returns all displayed entries to the pool; the list is drawn again only by the
        // next UpdatePrefabView.
        ds?.ClearAlreadyDisplay();
    }

    private void drawPrefab(CharacterDialog dialog)
    {
        var clip = ds.GetT();
        ds.alreadyDisplay.Add(clip);
        clip.Prepare();
        clip.SetDialog(dialog);
        // Moving each entry to the end keeps the sibling order the same as the list order.
        clip.transform.SetAsLastSibling();
    }
}
