/*
 * Serialized table of named prefabs that an editor menu can create as an asset, looked up by exact
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class PrefabCollection : ScriptableObject
{
    [Serializable]
    class param
    {
        public string Name;
        public GameObject prefab;
    }
    [SerializeField] List<param> prefabs;

    /// <summary>
    /// 地球需要在运行模式下使用这个接口获得
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject GetPrefab(string name)
    {
        // The first entry whose name matches wins, and a name with no match returns null;
        // string.Equals makes the match case-sensitive.
        return prefabs.Find(p => p.Name.Equals(name))?.prefab;
    }
}
