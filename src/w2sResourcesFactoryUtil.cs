/*
 * Gives scene-wide access to a serialized w2sResourcesFactoryDefault. The static instance is set
 * in Awake and cleared in OnDestroy; otherwise it is looked up in the scene on first request, and
 * the result is null if none exists.
 */
using UnityEngine;

public class w2sResourcesFactoryUtil : MonoBehaviour {
    [SerializeField]
    private w2sResourcesFactoryDefault defaultFactory;

    private static w2sResourcesFactoryUtil instance = null;

    private void Awake() {
        instance = this;
    }

    private void OnDestroy() {
        instance = null;
    }

    private Iw2sResourcesFactory GetFactory() {
        return defaultFactory;
    }

    public static Iw2sResourcesFactory GetDefaultFactory() {
        if (instance == null) {
            instance = FindObjectOfType<w2sResourcesFactoryUtil>();
        }
        return instance?.GetFactory();
    }
}
