/*
 * Backs the screenshot and recording-indicator buttons. A snapshot captures a 1920x1080 image
 * through CameraScreenShoter using this object's transform, encodes it to PNG, asks for a save
 * path, then writes the file and opens it in the file explorer. While EditorUtil.isVideoRendering
 * is true, Update blinks the record button between its scene color and lightColor.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

using static TalbevikCor.Windows;
using System.IO;
using System;
using Vision.MovieDirector;

public class PlayerHelpButtons : MonoBehaviour
{
    [SerializeField] Button Rec;
    [SerializeField] Button SnapShoot;

    Vector2Int size = new Vector2Int(1920, 1080);
    private Color dark;
    private Color lightColor= new Color( 0.3764706f , 0.5725490f , 0.9137255f );

    Graphic RecGraphic;

    void Start()
    {
        Rec.onClick.AddListener(RecClicked);
        SnapShoot.onClick.AddListener(TakeSnapShoot);

        RecGraphic = Rec.GetComponent<Graphic>();
        // The record button's scene color is captured as the idle color that Update restores when
        // not rendering.
        dark = RecGraphic.color;
    }


    void Update()
    {
        if (EditorUtil.isVideoRendering)
        {
            // Even seconds show the idle color and odd seconds lightColor, so the button blinks
            // once per second.
            RecGraphic.color = (DateTime.Now.Second % 2 == 0) ? dark : lightColor;
        }
        else
        {
            RecGraphic.color = dark;
        }
    }

    void TakeSnapShoot()
    {
        CameraScreenShoter.I.CaptureScreen(
             TransformData.FromTransform(transform),
             size,
             (t) =>
             {
                 var data = t.EncodeToPNG();
                 FileBrowser.SaveFileAsync("截图文件|*.png", (b, p) =>
                 {
                     // A false flag from the save dialog means no file is written.
                     if (b)
                     {
                         // Encoding already happened in the capture callback; only the file write
                         // and the explorer call run on a thread-pool task.
                         Task.Run(() =>
                         {
                             File.WriteAllBytes(p, data);
                             OpenInExplorer(p);
                         });
                     };
                 });
             }
             );
    }

    void RecClicked()
    {
    }

    void PrintWhileFinishRen()
    {
        Debug.Log("<color=red>renderer finished</color>");
    }
}
