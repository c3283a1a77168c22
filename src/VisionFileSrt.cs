/*
 * Stores Subtitle entries as subtitle.json in the editor cache. Constructing one adds it to the
 * cache root and runs the settings check. Lookups scan the list in order and return the first
 * match. Flush sorts by start, drops entries with empty content, renumbers from 1 and writes the
 * JSON.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using LitJson;
using System.ComponentModel;
using Vision.MovieDirector;
using NetMQ.Sockets;

public class VisionFileSrt : VisionCollectionFile<Subtitle> {
    [IgnoreAttribute]
    public const string SRTConfigFileName = "subtitle.json";

    public VisionFileSrt() {
        this.Name = SRTConfigFileName;
        Editor.cache.Root.Add(this);
        VisionFileSrtSetting.StaticCheck();
    }

    public VisionFileSrt(string filename)
        : this() {
        this.Name = System.IO.Path.GetFileNameWithoutExtension(filename);
        this.Extension = System.IO.Path.GetExtension(filename);
        ReadFile(filename);
    }
    public void ReadFromSrt(string srtFile) {
        var lines = SRT.ReadFile(srtFile);
        list = lines.SubTitles.ToList().ConvertAll(p => Subtitle.CreateFrom(p));
    }

    /// <summary>
    /// For example, entries starting at 5 ("b"), 2 ("") and 1 ("a") sort to 1, 2, 5, lose the empty
    /// one and get indexes 1 and 2. The async handle, if given, is marked finished without error
    /// after the write.
    /// </summary>
    public override void Flush(UnityEngine.WorkCache.SaveWorkCacheAsync swca = null) {
        list.Sort((a, b) => {
            return a.start.CompareTo(b.start);
        });
        list.RemoveAll(obj => {
            return string.IsNullOrEmpty(obj.content);
        });
        for (int i = 0; i < list.Count; i++) {
            list[i].index = 1 + i;
        }

        File.WriteAllText(this.Path, VisionHelper.ToJson(this));

        if (swca != null) {
            swca.finished = true;
            swca.hasError = false;
        }
    }

    internal void Add(Subtitle srt) {
        list.Add(srt);
    }

    internal void Remove(Subtitle srt) {
        list.Remove(srt);
    }

    /// <summary>
    /// An existing subtitle at start keeps its own times and only gets the new text; the given end
    /// is used only for a new entry.
    /// </summary>
    internal Subtitle SetString(float start, float end, string txt) {
        var one = GetSubtitle(start);
        if (one == null) {
            one = new Subtitle() {
                start = start,
                end = end,
            };
            Add(one);
        }
        one.content = txt;
        return one;
    }

    internal string GetString(float time) {
        return GetSubtitle(time)?.content;
    }

    /// <summary>
    /// Same pattern with a fixed one-second length for new entries.
    /// </summary>
    internal void SetString(float time, string value) {
        var one = GetSubtitle(time);
        if (one == null) {
            one = new Subtitle() {
                start = time,
                end = time + 1
            };
            Add(one);
        }
        one.content = value;
    }


    /// <summary>
    /// Returns the first match in list order; after a Flush that is the earliest-starting subtitle
    /// among overlaps.
    /// </summary>
    internal Subtitle GetSubtitle(float time) {
        foreach (var item in list) {
            if (item.PointIn(time)) {
                return item;
            }
        }
        return null;
    }
}
