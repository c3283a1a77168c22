/*
 * Abstract base for model importers. Subclasses implement ImportFile and report state through
 * Progress, Message, Error and IsDone, which only they can set. Abort does nothing unless
 * overridden.
 */
using System;
using UnityEngine;

public abstract class VisionImportorBase : IVisionImportor
{
    public virtual float Progress { get; protected set; }
    public virtual string Message { get; protected set; }
    public virtual bool Error { get; protected set; }
    public virtual bool IsDone { get; protected set; }

    public abstract void ImportFile(string filename, Action<GameObject> callback, string title = "", string filetype = "fbx");

    public virtual void Abort()
    {
    }
}
