/*
 * Abstract subtitle object that loads an SRT file named by m_ReferenceFileName at Start and can
 * collect the paragraphs covering a given time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public abstract class SubtitleSRT : SubtitleBase {
    [SerializeField]
    string m_ReferenceFileName;
    public string ReferenceFileName {
        get {
            return string.Empty;
        }
        // Also renames the GameObject to the file-name part of the path.
        set {
            m_ReferenceFileName = value;
            this.name = Path.GetFileName(m_ReferenceFileName);
        }
    }

    SRT srt;

    protected override void Start() {
        base.Start();
        if (srt == null) {
            srt = SRT.ReadFile(m_ReferenceFileName);
        }
    }

    [SerializeField]
    float time;
    void Update() {
        if (srt != null) {
            SeekTime(time);
        }
        Debug.LogError("无用的更新");
    }

    public virtual void SeekTime(float time) {
        Debug.LogError("没用的方法呗呼叫了");
    }

    /// <summary>
    /// Keeps every paragraph whose start and end bounds both include the time, in file order, so
    /// overlapping paragraphs are all returned.
    /// </summary>
    SRT.SrtParagraph[] GetSublines(int timeDetail) {
        List<SRT.SrtParagraph> paras = new List<SRT.SrtParagraph>();
        for (int i = 0; i < srt.SubTitles.Length; i++) {
            var para = srt.SubTitles[i];
            if (timeDetail >= para.StartTime && timeDetail <= para.EndTime) {
                paras.Add(para);
            }
        }
        return paras.ToArray();
    }
}
