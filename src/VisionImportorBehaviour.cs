/*
 * Hosts imported models in the scene. CreateInstance builds a new root GameObject and records its
 * component in the static field, which OnDestroy clears so the host can be recreated.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;

public class VisionImportorBehaviour : MonoBehaviour
{
    internal static VisionImportorBehaviour instance;

    private void OnDestroy()
    {
        instance = null;
    }

    internal static void CreateInstance()
    {
        GameObject root = new GameObject("[Vision 3D Importer]");
        instance = root.AddComponent<VisionImportorBehaviour>();
    }
}
