/*
 * Keeps one PathPreviewInstance per selected character and reuses instances from a pool.
 * ActivePath changes the selection and sets a dirty flag. Update rebuilds at most once per frame.
 * Instances whose character has left the selection are recycled and pushed onto the free stack.
 * Characters without an instance get one from GetT. Then every shown instance is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using Vision.MovieDirector.Role.AI;
using UnityEngine.Events;

public class PathPreview : MonoBehaviour
{
    class DataStruct : UIPanelDataStruct<PathPreviewInstance> { }
    static PathPreview singleton;
    DataStruct ds = new DataStruct();

    private List<CharacterBehaviour> chars = new List<CharacterBehaviour>();

    bool isDirty = false;

    private void Start()
    {
        singleton = this;
        // The template is found even when inactive, because of the true argument, and is then
        // hidden so it serves only as the pool's prefab.
        ds.prefab = GetComponentInChildren<PathPreviewInstance>(true);
        ds.prefab.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        singleton = null;
    }

    private void Update()
    {
        if(isDirty)
        {
            isDirty = false;
            refresh();
        }
    }

    private void refresh()
    {
        // Both lists are worked out before alreadyDisplay is changed, so removals and additions do
        // not disturb each other.
        List<PathPreviewInstance> recycle = ds.alreadyDisplay.FindAll((obj) => (!chars.Contains(obj.Reference)));
        
        List<CharacterBehaviour> chars_free = new List<CharacterBehaviour>(chars);
        // What remains are the selected characters that have no instance yet.
        chars_free.RemoveAll((item) => ds.alreadyDisplay.Find(obj => obj.Reference == item) != null);


        foreach (var camera in recycle)
        {
            ds.alreadyDisplay.Remove(camera);
            camera.Recycle();
            ds.freeToUse.Push(camera);
        }
        foreach (var item in chars_free)
        {
            var rect = ds.GetT();
            ds.alreadyDisplay.Add(rect);
            rect.Prepare();
            rect.SetRefer(item);
        }
        // Kept instances are refreshed as well as new ones, so a change in a path already on
        // screen is redrawn.
        foreach (var item in ds.alreadyDisplay)
        {
            item.Refresh();
        }
    }

    private void activePathPreview(CharacterBehaviour ctrl,bool isAlt)
    {
        // A plain selection, or a null one, replaces the list; alt adds to it. For example: select
        // A, alt-select B gives [A, B]; a plain select of C then gives [C]; ActivePath(null)
        // clears everything.
        if (!isAlt || ctrl == null)
        {
            chars.Clear();
        }
        // This stops a character from being added twice. A null ctrl is never added.
        if(!chars.Contains(ctrl) && ctrl != null)
        {
            chars.Add(ctrl);
        }
        isDirty = true;
    }
    public static void ActivePath(CharacterBehaviour characterBehaviour,bool isAlt = false)
    {
        singleton.activePathPreview(characterBehaviour,isAlt);
    }
}
