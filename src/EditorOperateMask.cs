/*
 * Singleton overlay that, when on, is fully visible and blocks raycasts and interaction; when off,
 * it is transparent, non-blocking and deactivated. Start turns it off and registers Interactive
 * with VisionApp as a 2D locker, which is true only while the object is active in the hierarchy;
 * OnDestroy unregisters it. The static SetON/SetOFF do nothing until Awake has set the singleton.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class EditorOperateMask : MonoBehaviour {
    public static EditorOperateMask singleton;
    [SerializeField]
    private CanvasGroup CanvasGroup;
    public static void SetON() {
        if (singleton)
            singleton.SetOn();
    }
    public static void SetOFF() {
        if (singleton)
            singleton.SetOff();
    }

    bool Interactive() { return gameObject.activeInHierarchy;}
    private void Reset() {
        CanvasGroup = GetComponent<CanvasGroup>();
    }
    void Awake() {
        singleton = this;
    }
    void Start() {
        if (!CanvasGroup) {
            CanvasGroup = GetComponent<CanvasGroup>();
        }
        SetOff();
        VisionApp.Register2DLockers(Interactive);
    }
    void OnDestroy() {
        VisionApp.UnRegister2DLockers(Interactive);
    }
    public void SetOn() {
        CanvasGroup.alpha = 1;
        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = true;
        gameObject.SetActive(true);
    }
    public void SetOff() {
        CanvasGroup.alpha = 0;
        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = false;
        gameObject.SetActive(false);
    }
}
