/*
 * Switches between a properties panel and a hierarchy panel with two buttons. It colours the
 * active button's text and slides an indicator graphic to x −56 for properties or 56 for
 * hierarchy. A click swaps the panels and sets a flag, and Update then eases the indicator each
 * frame until it arrives. Start opens the properties panel.
 */
using UnityEngine;

public class VisionPropertiesPanelSwap: MonoBehaviour {

    [SerializeField]
    Transform properties;
    [SerializeField]
    Transform hierarchy;

    [SerializeField]
    UnityEngine.UI.Button propertiesBtn;
    [SerializeField]
    UnityEngine.UI.Button hierarchyBtn;

    bool stateIsChanged = false;

    [SerializeField]
    RectTransform guiTargetGraphic;



    UnityEngine.UI.Text proTex, hieTex;
    [SerializeField]
    Color activeTex = Color.yellow, deactiveTex = Color.gray;

    private void Start() {
        // Expects each Button to have a Text component on the same object.
        proTex = propertiesBtn.GetComponent<UnityEngine.UI.Text>();
        hieTex = hierarchyBtn.GetComponent<UnityEngine.UI.Text>();

        propertiesBtn.onClick.AddListener(enablePropertiesPanel);
        hierarchyBtn.onClick.AddListener(enableHierarchyPanel);

        enablePropertiesPanel();
    }

    private void Update() {
        if (stateIsChanged) {
            RunGraphicPositionClamp();
        }
    }

    void RunGraphicPositionClamp() {
        // The target comes from whichever panel is active now, so switching mid-slide just turns
        // the indicator around.
        float tar = properties.gameObject.activeInHierarchy ? -56 : 56;
        Vector2 pos = guiTargetGraphic.anchoredPosition;

        // Each frame covers 32.5% of the remaining gap. Going from 56 toward −56, the first frame
        // lands at 19.6; once the gap is under 1, the indicator snaps to the target and stops.
        pos.x = Mathf.Lerp(pos.x, tar, 0.325f);
        if (Mathf.Abs(tar - pos.x) < 1) {
            pos.x = tar;
            stateIsChanged = false;

        }
        guiTargetGraphic.anchoredPosition = pos;
    }

    private void enablePropertiesPanel() {
        properties.gameObject.SetActive(true);
        hierarchy.gameObject.SetActive(false);

        hieTex.color = deactiveTex;
        proTex.color = activeTex;

        AnimateGUI();

    }

    private void enableHierarchyPanel() {
        properties.gameObject.SetActive(false);
        hierarchy.gameObject.SetActive(true);

        proTex.color = deactiveTex;
        hieTex.color = activeTex;

        AnimateGUI();
    }

    private void AnimateGUI() {
        stateIsChanged = true;
    }


}
