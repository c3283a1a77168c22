/*
 * Asset holding a list of DynamicPropertyPrefab entries, created from the asset menu.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Evravel/动态属性预设")]
public class GaldaNixPrefabProfile : ScriptableObject
{
    public List<DynamicPropertyPrefab> prefabs = new List<DynamicPropertyPrefab>();
}
