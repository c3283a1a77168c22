/*
 * Saves and loads static 3D scenes. Export writes the scene's object list to a temporary file and
 * packs it into a zip as StaticScene.json. It also adds one dependence/<md5> entry per distinct
 * model source file, while ExportJson writes only the object list. Import lets the user pick
 * files, finds or creates the root VisionStaticObject and runs a coroutine on it that loads each
 * file in turn. Loading extracts the archive into the system temp folder, reads StaticScene.json
 * and imports the objects one at a time, waiting for each import callback before starting the
 * next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SFB;
using UnityEngine;

using Ionic.Zip;
using System.IO;
using Battlehub.RTCommon;

public class Editor3D_StaticFunctions
{
    public static void Export(VisionStaticObject root)
    {
        ExportStaticScene(root);
        
    }
    private static void ExportStaticScene(VisionStaticObject root)
    {
        string savename = StandaloneFileBrowser.SaveFilePanel("", "", "万彩3D场景", "vmap");
        if (string.IsNullOrEmpty(savename))
        {
            onCancelSaveFile();

            return;
        }
        try
        {
            {
                // Runs ProjectSaver.CheckMD5NameForFile on every active model's file before the
                // object list is built.
                var models = root.transform.GetComponentsInChildren<ExposedTransform>(false);
                foreach (var model in models)
                {
                    ProjectSaver.CheckMD5NameForFile(model.File);
                }
            }
            VisionStaticObjectFile exportInfo = new VisionStaticObjectFile();
            exportInfo.UpdateObjectsInfo(root);
            //save as file
            
            string file = Path.GetTempFileName() + "(AM3D)";
           
            Debug.LogWarning(file);
            
            // The suffix gives a new path beside the empty file that GetTempFileName creates;
            // OpenOrCreate makes that file and the serialized scene is written into it.
            using (FileStream s = File.Open(file, FileMode.OpenOrCreate))
            {
                exportInfo.CopyThisTo(s);
            }
            //pack as zip
            using (ZipFile zip = new ZipFile())
            {
                // The temp file enters the archive under the fixed name StaticScene.json, which
                // loading looks for.
                zip.AddFile(file).FileName = "StaticScene.json";
                {
                    var models = root.transform.GetComponentsInChildren<ExposedTransform>(false);
                    List<string> deps = new List<string>();
                    int len = models.Length;
                    for (int i = 0; i < len; i++)
                    {
                        ExposedTransform model = models[i];
                        string file_src = model.File;
                        string md5_src = model.GetSourceMD5();
                        if (File.Exists(file_src))
                        {
                            // Models sharing a source hash are stored once: three models made from
                            // one file add a single dependence entry.
                            if (!deps.Contains(md5_src))
                            {
                                deps.Add(md5_src);
                                zip.AddFile(file_src).FileName = "dependence/" + md5_src;
                            }
                        }
                        else
                        {
                            // A missing source file is logged and left out, and the export still
                            // completes.
                            LogError("Missing Depencence:" + file_src);
                        }
                    }
                }
            
                zip.Save(savename);
                onFinishedExport(savename);
            
            }
        }
        catch(Exception e)
        {
            // Any failure while collecting, writing or zipping ends the export with a message box
            // and a logged exception.
            MessageBox.Show("导出失败,请联系技术:" + e?.Message);
            TalbevikDebug.LogException(e);
        }
    }

    internal static void ExportJson(VisionStaticObject root)
    {
        
        string savename = StandaloneFileBrowser.SaveFilePanel("", "", "StaticScene", "json");
        if (string.IsNullOrEmpty(savename))
        {
            onCancelSaveFile();

            return;
        }
        try
        {
            {
                var models = root.transform.GetComponentsInChildren<ExposedTransform>(false);
                foreach (var model in models)
                {
                    ProjectSaver.CheckMD5NameForFile(model.File);
                }
            }
            VisionStaticObjectFile exportInfo = new VisionStaticObjectFile();
            exportInfo.UpdateObjectsInfo(root);
            //save as file

            string file = Path.GetTempFileName() + "(AM3D)";
           

            Debug.LogWarning(file);
            
            using (FileStream s = File.Open(file, FileMode.OpenOrCreate))
            {
                exportInfo.CopyThisTo(s);
            }
            // Unlike Export, only the object list reaches the chosen path; model files are not
            // packed.
            Storage.Copy(file, savename,true);
            onFinishedExport(savename);

        }
        catch (Exception e)
        {
            MessageBox.Show("导出失败,请联系技术:" + e?.Message);
            TalbevikDebug.LogException(e);
        }
    }

    private static void LogError(string v)
    {
        Debug.LogError(v);
    }

    internal static void Import()
    {
        var openFiles = StandaloneFileBrowser.OpenFilePanel("导入VMAP", "", "vmap", false);
        // A cancelled dialog or an empty selection stops here with a message.
        if (openFiles == null || openFiles.Length == 0)
        {
            onCancelImportFile();
            return;
        }
        VisionStaticObject root = GameObject.FindObjectOfType<VisionStaticObject>();
        // With no root in the scene, the root is taken from Evravel3DObjectResourceUnit.root after
        // CheckEnv.
        if (root == null)
        {
            Evravel3DObjectResourceUnit.CheckEnv();
            root = Evravel3DObjectResourceUnit.root.RawComponent<VisionStaticObject>();
        }
        // The coroutine runs on the root, so it stops if that object is destroyed or deactivated.
        root.StartCoroutine(RestoreFilesAsync(openFiles,root));

    }

     private static IEnumerator RestoreFilesAsync(string[] openFiles, VisionStaticObject root)
    { 

        int len = openFiles.Length;
        
       
        for (int i = 0; i < len; i++)
        { 
            
            var current_file = openFiles[i];
            
            // Each file finishes loading before the next begins, and the success message follows
            // the last one.
            yield return loadAdditveStaticSceneAsync(current_file,root);
                
                    
        }
        
        MessageBox.Show("导入成功");
    }
    
    internal static IEnumerator loadAdditveStaticSceneAsync(string file, VisionStaticObject root)
    {

        {


            using (ZipFile zip = new ZipFile(file))
            {  
                // Every archive is extracted straight into the shared temp folder, overwriting
                // files with the same name, so dependence entries from several imports sit side by
                // side under dependence/.
                var tmpDir =Path.GetTempPath();
                if (!Directory.Exists(tmpDir))

                {
                    Directory.CreateDirectory(tmpDir);
                }
                {
                    foreach (ZipEntry entry in zip)
                    {
                        // Entries whose path would resolve outside the temp folder are logged and
                        // skipped.
                        if (!isInsideFolder(tmpDir, entry.FileName))
                        {
                            LogError("Skip entry:" + entry.FileName);
                            continue;
                        }
                        entry.Extract(tmpDir, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
                var file_to_read = Path.Combine( tmpDir,"StaticScene.json");
				// Without StaticScene.json the file is rejected and no objects load.
				if (!File.Exists(file_to_read))
				{
					MessageBox.Show("错误的场景文件");
                    yield break;
				}
                VisionStaticObjectFile opData = new VisionStaticObjectFile();
                opData.ReadFile(file_to_read);
                var objs = opData.objects;
                
                Debug.Log(string.Format("Load:{0} objects",objs.Count));
                // Maps each dependency hash to its extracted path, so objects sharing a model
                // resolve that model once; the map lives for one archive only.
                var md52tmp = new Dictionary<string, string>();
                
                
                var rte = IOC.Resolve<IRTE>();
                var importor = new Evravel3DObjectResourceUnitLoader();
                var len = objs.Count;
                
                for (int i = 0; i < len; i++)
                {
                    VisionStaticObjectInfo opObj = objs[i];
                   yield return LoadObjectsAsync(opObj, zip, md52tmp, importor, tmpDir, root, rte);
                    
                }
            }
        }

    }

    private static IEnumerator LoadObjectsAsync(VisionStaticObjectInfo obj, ZipFile zip,
        Dictionary<string, string> md52tmp, Evravel3DObjectResourceUnitLoader importor, string tmpDir,
        VisionStaticObject root, IRTE rte)
    {
        string current_md5 = obj.md5;
        if (!md52tmp.ContainsKey(current_md5))
        {
            string tmpFile;
            // Looks for the already extracted dependence/<md5> file. When it is absent, only this
            // object is skipped with a message, and the caller moves on to the next object.
            bool notMissing = tryExtraEntry(zip, current_md5, tmpDir, out tmpFile);
            if (notMissing)
            {
                md52tmp.Add(current_md5, tmpFile);

            }
            else
            {
                MessageBox.Show("遗失数据:" + obj.Name);
                yield break;
            }
        }

        string tmpFile2 = md52tmp[current_md5];

        bool loaded = false;
        importor.ImportFile(tmpFile2, (go) =>
        {
            // A failed import gives null: this object is skipped and the list goes on.
            if (go == null) { loaded = true; return; }
            obj.transform.WriteToTransform(go.transform);
            {
                var meshfs = go.transform.GetComponentsInChildren<MeshFilter>();
                foreach (var meshf in meshfs)
                {

                    // Every child mesh gets a MeshCollider using its shared mesh.
                    var meshc = meshf.gameObject.AddComponent<MeshCollider>();
                    meshc.sharedMesh = meshf.sharedMesh;
                }
            }
            var exposed = go.gameObject.AddComponent<ExposedTransform>();
            go.transform.SetParent(root.transform);
            go.name = obj.Name;
            // Points at the extracted temp copy, which a later Export reads and packs as the
            // source.
            exposed.File = tmpFile2;
            // Each loaded object becomes the active selection in turn, so the last one stays
            // selected.
            rte.Selection.activeObject = go;
            loaded = true;
        },
            obj.Name, "zip");
        // Polls at each frame end until the import callback, on success or on null, sets loaded.
        while (!loaded)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private static bool isInsideFolder(string baseDir, string entryName)
    {
        // Both paths are made absolute and the base gets a trailing separator, so a sibling folder
        // such as /tmpx cannot pass a prefix test against /tmp. For example, with base /tmp/,
        // entry ../a.json resolves to /a.json and is rejected, while dependence/ab resolves to
        // /tmp/dependence/ab and passes. The comparison ignores case.
        string fullBase = Path.GetFullPath(baseDir);
        if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullBase.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            fullBase += Path.DirectorySeparatorChar;
        }
        string target = Path.GetFullPath(Path.Combine(fullBase, entryName));
        return target.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
    }

    private static bool tryExtraEntry(ZipFile zip,  string md5, string tmpDir , out string tmpName)
    {
        // Builds tmpDir/dependence/<md5> and reports whether extraction has already placed a file
        // there.
        var entryName = "dependence/" + md5;
   
        FileInfo fileToSave = new FileInfo( Path.Combine(tmpDir,entryName));
 

        tmpName = fileToSave.FullName;

        return fileToSave.Exists;
    }
    
    #region 辅助函数
    private static void onFinishedExport(string savename)
    {
        MessageBox.Show("导出成功");
    }

    private static void onCancelImportFile()
    {
        MessageBox.Show("用户取消导入3D场景");
    }

    private static void onCancelSaveFile()
    {
        MessageBox.Show("用户取消导出3D场景");
    }
    #endregion
}
