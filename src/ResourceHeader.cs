/*
 * Component that forces a ResourcesPanelAssetsProvider onto its GameObject and keeps a serialized
 * reference to it.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(ResourcesPanelAssetsProvider))]
public class ResourceHeader : MonoBehaviour
{
    [SerializeField]
    ResourcesPanelAssetsProvider provider;

    void Start()
    {

    }
}
