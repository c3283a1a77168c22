/*
 * A ScriptableObject asset that maps names to canvas-layer prefabs. GetPrefab returns the prefab
 * of the first pair whose name matches exactly, or null for an empty name, a missing array or no
 * match.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "创建CanvasLayer预制表")]
public class CanvasLayerBuiltInMap : ScriptableObject
{
    [System.Serializable]
    class pair
    {
        public string name;
        public ICanvasLayer prefab;
    }
    public ICanvasLayer fallback;
    [SerializeField]
    pair[] builtin;
    public ICanvasLayer GetPrefab(string name)
    {
        if (!string.IsNullOrEmpty(name) && builtin != null)
        {
            foreach (var P in builtin)
            {
                if (name == P.name)
                    return P.prefab;
            }
        }
        return null;
    }
}
