using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Vision.MovieDirector;

// Gives Editor.cache a workspace in a fresh temp folder for one test, and forgets it afterwards.
sealed class TempWorkCache : IDisposable
{
    static readonly FieldInfo field = typeof(Editor.CacheMgr).GetField("m_cache", BindingFlags.NonPublic | BindingFlags.Static);

    public readonly string Dir = Path.Combine(Path.GetTempPath(), "workcache_" + Path.GetRandomFileName());
    public readonly WorkCache Cache;

    public TempWorkCache()
    {
        Cache = WorkCache.Create(Dir);
        field.SetValue(null, Cache);
    }

    public void Dispose()
    {
        field.SetValue(null, null);
        if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
    }
}
