/*
 * A JSON descriptor for a skybox resource, holding the md5 key of its asset bundle, a title and a
 * thumbnail file. ReadFile takes Name and Extension from the file name, then either loads the
 * descriptor or creates it with placeholder values. InstantiateDeploy prefers a
 * ResourcesPanelSkybox that accepts the title. Otherwise it loads a material from the bundle
 * linked to md5 and gives it to the skybox cameras. ListDependence reports md5 as the file's
 * single dependency.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Vision.MovieDirector;
using static UnityEngine.WorkCache;
using LitJson;

public class SkyboxConf : VisionFileJsonSerialized
{
    public SkyboxConf()
    {
        Name = "sky";
        Extension = ".json";
    }

    public override bool MarkAsDirty => false;

    public string md5;

    [Ignore]
    object obj;

    public string Title;
    public string thumbnailFile;

    public override void ReadFile(string filename)
    {
        string name = System.IO.Path.GetFileName(filename);
        // The name is split at its first dot: "sky.conf.json" gives Name "sky" and Extension
        // ".conf.json".
        if(name.Contains("."))
        {
            var i = name.IndexOf('.');
            Name = name.Substring(0,i);
            Extension = name.Substring(i,name.Length - i);
        }
        string path = Path;
        if(!File.Exists(path))
        {
            // A missing file is created with a placeholder title and an empty thumbnail. md5 is
            // written with whatever value it holds at that point.
            using (var stream = File.CreateText(path))
            {
                Title = "unset_skybox_title";
                thumbnailFile = "";
                string json = JsonMapper.ToPrettyJson(this);
                stream.Write(json);
                stream.Flush();
            }
        }
        else
        {
            string json = File.ReadAllText(path);
            onReadFromJson(json);
        }

    }

    protected override void onReadFromJson(string json)
    {
        SkyboxConf conf = JsonMapper.ToObject<SkyboxConf>(json);
        this.md5 = conf.md5;
        this.Title = conf.Title;
        this.thumbnailFile = conf.thumbnailFile;
    }
    public override List<string> ListDependence()
    {
        var cells = new List<string>();
        cells.Add(md5);
        return cells;
    }

    public override void Flush(SaveWorkCacheAsync saveWorkCacheAsync = null)
    {
        // Flush writes compact JSON, while a newly created file is written pretty-printed.
        string json = JsonMapper.ToJson(this);
        File.WriteAllText(Path, json);
    }

    internal void InstantiateDeploy()
    {
        ResourcesPanelSkybox skyboxer = GameObject.FindObjectOfType<ResourcesPanelSkybox>();
        if(skyboxer && skyboxer.CanInstantiate(this.Title))
        {
            skyboxer.InstantiateSkybox(this.Title);
        }
        else
        {
            if (obj == null || !(obj is GameObject))
            {
                // The bundle file is read at once: a web request for it would finish only on a later frame.
                var bundle = AssetBundle.LoadFromFile(Editor.AssetDatabase.CurrentScene.GetLink(md5).originFileName);
                // Only the first material in the bundle is used.
                var res = bundle.LoadAllAssets<Material>();
                obj = res[0];
                // Passing false unloads the bundle data but keeps the loaded material alive, so
                // the camera assignments below still work.
                bundle.Unload(false);

                foreach (var cam in GameObject.FindObjectsOfType<Camera>())
                {
                    // Only cameras that clear to the skybox get the material.
                    if (cam.clearFlags == CameraClearFlags.Skybox)
                    {
                        cam.RawComponent<Skybox>().material = res[0];
                    }
                }
            }
        }
    }

    public void AsignSkyData(string location, string title, string thumbnail)
    {
        // md5 stores whatever key ProjectSaver returns for the source file at location.
        this.md5 = ProjectSaver.AppendSourceByFileName(location);
        this.Title = title;
        this.thumbnailFile = thumbnail;
    }
}
