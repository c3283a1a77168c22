/*
 * Keeps a pool of screen objects per type on a ScriptableObject. GetPrefab pops and re-enables a
 * pooled object; otherwise it clones the first Prefabs entry whose type matches, and returns null
 * when none matches. PushBack disables an object and pools it under the given type, so new clones
 * join a pool only through PushBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu()]
internal class w2sResourcesFactoryDefault : ScriptableObject, Iw2sResourcesFactory {

    private Stack<Iw2sScreenObject> freeToUse = new Stack<Iw2sScreenObject>();
    [Serializable]
    private class Pair {
        public string type;
        public w2sScreenObjectUGUI prefab;
    }

    [SerializeField]
    private Pair[] Prefabs;

    private Dictionary<string, Stack<Iw2sScreenObject>> objectPools = new Dictionary<string, Stack<Iw2sScreenObject>>();

    public Iw2sScreenObject GetPrefab(string type) {
        // A pool for a new type starts empty, so the first request for that type clones.
        if (!objectPools.ContainsKey(type)) {
            objectPools.Add(type, new Stack<Iw2sScreenObject>());
        }
        var pool = objectPools[type];
        if (pool.Count > 0) {
            var screenObject = pool.Pop();
            screenObject.Enable();
            return screenObject;
        } else {
            if (Prefabs != null) {
                for (int i = 0; i < Prefabs.Length; ++i) {
                    if (Prefabs[i].type.Equals(type)) {
                        return Clone(Prefabs[i].prefab);
                    }
                }
            }
        }
        return null;
    }

    private w2sScreenObjectUGUI Clone(w2sScreenObjectUGUI prefab) {
        w2sScreenObjectUGUI ins = Instantiate(prefab);
        // Clones go under the 2D scene root with scale one, no rotation and zero local position.
        ins.transform.SetParent(VAEditor.Scene.Root2D.Root.transform);
        ins.transform.localScale = Vector3.one;
        ins.transform.localRotation = Quaternion.identity;
        ins.transform.localPosition = Vector3.zero;
        return ins;
    }

    public void PushBack(Iw2sScreenObject obj, string type) {
        if (!objectPools.ContainsKey(type)) {
            objectPools.Add(type, new Stack<Iw2sScreenObject>());
        }
        obj.Disable();
        objectPools[type].Push(obj);
    }
}
