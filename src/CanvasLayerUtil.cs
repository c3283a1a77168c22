/*
 * Static helpers for creating, deploying and listing canvas layers. CreateAnInstance picks a
 * factory by hint and clones its template under the scene root, and ActiveCreator passes that
 * clone to the deploy editor. GetGraphics gathers the graphics of all canvas layers found among
 * the player's playables, rebuilt at most once per frame.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CanvasLayerUtil
{
    static List<VisionGraphicBehaviour> graphicCollection;
    static CanvasLayerFactory factory = new CanvasLayerFactory();
    /// <summary>
    /// Looked up from the editor on every access.
    /// </summary>
    static Editor3D_CanvaslayerDeploy deployer => VisionEditor.Editor.Get<Editor3D_CanvaslayerDeploy>();
    static int graphicCollectionUpdateFrame;

    internal static void ActiveCreator(string hint = "")
    {
        ICanvasLayer clone = CreateAnInstance(hint);
        deployer.Deploy(clone);
    }

    internal static ICanvasLayer CreateAnInstance(string hint = "")
    {
        CanvasLayerFactory canvasLayerFactory = factory;
        ICanvasLayer template = canvasLayerFactory.GetFactory(hint).GetCanvasLayer(hint);
        ICanvasLayer clone = GameObject.Instantiate(template, VAEditor.Scene.Root.Root.transform);
        return clone;
    }

    internal static void Replace(ICanvasLayer canvasLayer)
    {
        deployer.Replace(canvasLayer, PlaceKeyword.Normal, true);
    }

    internal static List<ICanvasLayer> GetAllCanvasLayer()
    {
        IPlayableObject[] items = Player.GetPlayables();
        List<ICanvasLayer> source = new List<ICanvasLayer>();
        foreach (var item in items)
        {
            // Only CanvasLayerAnimator playables contribute, through their Canvas.
            if (item is CanvasLayerAnimator)
                source.Add((item as CanvasLayerAnimator).Canvas);
        }

        return source;
    }

    internal static List<VisionGraphicBehaviour> GetGraphics()
    {
        if (graphicCollection == null)
            graphicCollection = new List<VisionGraphicBehaviour>();
        // One shared list is returned and refilled at most once per frame. Since the stored frame
        // starts at 0, a call during frame 0 returns the empty list without building it.
        if (graphicCollectionUpdateFrame != Time.frameCount)
        {
            graphicCollectionUpdateFrame = Time.frameCount;
            graphicCollection.Clear();
            List<ICanvasLayer> layers = GetAllCanvasLayer();
            foreach (var layer in layers)
            {
                graphicCollection.AddRange(layer.GetGraphics());
            }
        }

        return graphicCollection;
    }

    internal static void GenerateDetaultProperty(this CanvasLayerBehaviour.CanvasLayerProfile profile)
    {
    }
}
