/*
 * Adds an "FBX模型" menu entry that closes the director menu, asks for an .fbx file and loads it at
 * the point the main camera is looking at. The loaded object is then named, levelled and selected.
 * A cancelled dialog is only logged.
 */
using System;
using UnityEngine;
using Vision;
using static Vision.MovieDirector.Editor;

public partial class VisionModelImportor : IVisionWindow
{
    internal static VisionMenu GetImporters()
    {
        // One group holding a single entry.
        return new VisionMenu()
        {
            MenuGroup = new VisionMenuItem[][]
            {
                new VisionMenuItem[]{
                    new VisionMenuItem("FBX模型", null, EmbedImportor.ImportFbxFile)
                },
            }
        };
    }

    class EmbedImportor
    {
        #region // region Actions
        private static void importAfter()
        {
        }
        private static void importBefore()
        {
            MovieDirectorMenu.CloseMenu();
        }

        /// <summary>
        /// Closes the menu, runs the action with any exception logged instead of thrown, then runs
        /// the after-hook.
        /// </summary>
        private static void genericCalls(Action method = null)
        {
            importBefore();

            try { method?.Invoke(); } catch (Exception e) { TalbevikDebug.Exception(e); }

            importAfter();
        }
        #endregion // endregion Actions


        internal static void ImportFbxFile()
        {
            // The menu is closed here and again inside genericCalls.
            MovieDirectorMenu.CloseMenu();
            genericCalls(() => {
                FileBrowser.OpenFileAsync("FBX文件(Autodesk.FBX)|*.fbx", (file) => {
                    if (!string.IsNullOrEmpty(file))
                    {
                        LoadFbxToViewMidCenter(file);
                    }
                    else
                    {
                        TalbevikDebug.LogEditor("Cancel import fbx file", TalbevikDebugLogType.Normal_5);
                    }
                });
            });


        }
    }

    public static void LoadFbxToViewMidCenter(string fbxFile)
    {
        // Captured before the load starts, so the object lands where the camera was looking when
        // the file was chosen, lifted 0.01 above that point.
        var centerPosition = VisionModelDeployer.ComputeViewCenterPosition();
        var name = System.IO.Path.GetFileNameWithoutExtension(fbxFile);
        Action<NormalSceneObject3D> onloaded_1 = (go) =>
        {
            var t = go.transform;
            go.name = name;
            t.position = centerPosition + (Vector3.up * .01f);
            t.rotation = Quaternion.identity;
            VAEditor.Select(go.gameObject);
        };
        Vision.MovieDirector.Editor.Importer.ImportFile(fbxFile, onloaded_1, name);
    }

}
