/*
 * Restores a canvas layer from its saved profile: each profile is accepted once, then a coroutine
 * creates the layer, adds its images, then its texts, and finally sorts the layer's children by
 * their saved sibling index. The steps are spread over frames with end-of-frame waits, one item
 * per frame. Every started coroutine is kept so Kill can stop them.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.Unity;

public class VisionFileCreationCanvasLayer  :VisionFileCreation<CanvasLayerBehaviour.CanvasLayerProfile>
{
    /// <summary>
    /// Coroutines started by handle; Kill stops each of them but leaves them in the list.
    /// </summary>
    List<System.Collections.IEnumerator> tskList;
    public VisionFileCreationCanvasLayer():base()
    {
        tskList = new List<System.Collections.IEnumerator>();
    }

    /// <summary>
    /// Profiles already accepted; Contains rejects the same instance, or one its Equals treats as
    /// equal, with an error and no new coroutine.
    /// </summary>
    List<CanvasLayerBehaviour.CanvasLayerProfile> canvasFiles = new List<CanvasLayerBehaviour.CanvasLayerProfile>();
    

    protected override void handle(CanvasLayerBehaviour.CanvasLayerProfile file)
    {
        if (canvasFiles.Contains(file))
        {
            TalbevikDebug.LogError("error , file already mark as loaded.");
            return;
        }
        canvasFiles.Add(file);
        var tsk=CoroutineHelper.PushCoroutine(RestoreCanvasItems(file));
        tskList.Add(tsk); 
    }
    public void Kill()
    {
        foreach(var task in tskList)
        {
            CoroutineHelper.Kill(task);
        }
    }

    IEnumerator RestoreCanvasItems(CanvasLayerBehaviour.CanvasLayerProfile file)
    {
        Debug.Log("<color=green>Begin Handle "+file.ComponentName+" </color>");

        yield return new WaitForEndOfFrame();
        yield return CreateCanvasLayer(file);
        yield return RestoreCanvasImages(file);
        yield return RestoreCanvasTexts(file);
        // Sorting runs last, after every image and text has been parented, so the saved sibling
        // indices apply to the full set of children.
        yield return SortItemsIndex(file); 

        Debug.Log("<color=green>End Handle " + file.ComponentName + " </color>");
    }

    IEnumerator SortItemsIndex(CanvasLayerBehaviour.CanvasLayerProfile file)
    {
        yield return new WaitForEndOfFrame();
        
        CanvasLayerEditor.Find(file.guid)?.SortChildByDataSlibingIndex();

    }

    IEnumerator RestoreCanvasTexts(CanvasLayerBehaviour.CanvasLayerProfile file)
    {
        TextClip[] texts =file.texts;
        if (texts==null)
        {
            TalbevikDebug.LogWarning("This canvas dosent contains texts");
            yield break;
        }

        int length = texts.Length;
        int i = 0;
        while (i < length)
        {
            TextClip dat = texts[i]; 
            // Waits one frame before creating each text, so a layer of n texts takes at least n
            // frames.
            yield return new WaitForEndOfFrame();

            var txt = GraphicSystemManager.CreateText( );

            var target = CanvasLayerEditor.Find(dat.CanvasGUID);
            // The cast to UnityEngine.Object makes the test use Unity's overloaded truth check, so
            // a destroyed layer counts as missing, not only a null one.
            if (target as UnityEngine.Object)
            {
                txt.transform.SetParent(target.TargetContainer);
                txt.transform.localPosition = Vector3.zero;
                txt.transform.localEulerAngles = Vector3.zero;
                txt.transform.localScale = Vector3.one;

                // One more frame passes after parenting and resetting the local transform, before
                // the text data and the layer link are applied.
                yield return new WaitForEndOfFrame();

                txt.SetText(dat);
                txt.SetParent(target);
            }
            else
            {  
                // With no matching layer the text is still created and filled, but left without a
                // parent.
                txt.SetText(dat);
                Debug.LogError("Canvas NOT FOUNDED " + dat.CanvasGUID);
            }

            i++;
        }
    }

    IEnumerator RestoreCanvasImages(CanvasLayerBehaviour.CanvasLayerProfile file)
    {
        RawImageClip[] imgs = file.images;

        if (imgs == null)
        {
            TalbevikDebug.LogWarning("This canvas dosent contains imgs");
            yield break;
        }

        int length = imgs.Length;
        int i = 0;
        while (i < length)
        {
            RawImageClip dat = imgs[i]; 
            yield return new WaitForEndOfFrame();

            // Images go through the same per-item steps as texts.
            var txt = GraphicSystemManager.CreateImage( );

            var target = CanvasLayerEditor.Find(dat.CanvasGUID);
            if (target as UnityEngine.Object)
            { 
                txt.transform.SetParent(target.TargetContainer);
                txt.transform.localPosition = Vector3.zero;
                txt.transform.localEulerAngles = Vector3.zero;
                txt.transform.localScale = Vector3.one;

                yield return new WaitForEndOfFrame();

                txt.SetData(dat);
                txt.SetParent(target);
            }
            else
            {
                txt.SetData(dat);
                Debug.LogError("Canvas NOT FOUNDED " + dat.CanvasGUID);
            }

            i++;
        }
    }

    IEnumerator CreateCanvasLayer(CanvasLayerBehaviour.CanvasLayerProfile file)
    {
        yield return new WaitForEndOfFrame( );
        ICanvasLayer layer = CanvasLayerUtil.CreateAnInstance("");
        layer.RestoreConfig(file);
        layer.OnCanvasCreateFinished(); 
    }
}
