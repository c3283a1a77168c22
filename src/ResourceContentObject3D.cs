/*
 * Abstract base for 3D object content that is resolved in the background. Subclasses start the
 * work with BeginResolve and report progress, a display name and the resulting GameObject.
 */
using TalbevikCor.Unity;
using System;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Networking;

public abstract class ResourceContentObject3D : ResourceContentObject
{
    public abstract void BeginResolve();

    public bool isReady => Gameobject;
    public bool Resolved { get; protected set; }
    public float ResolveProgress { get; protected set; }

    public string ResolveName { get; protected set; }

    public virtual GameObject Gameobject { get; }

    public virtual void UpdateDetailAsync(Action<string, Texture> callback) { }
}
