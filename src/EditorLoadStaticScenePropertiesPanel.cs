/*
 * On Start, instantiates the named panel prefab from Global.Data as a child, stretches it to fill
 * this rect with zero offsets, and renames the instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EditorLoadStaticScenePropertiesPanel : MonoBehaviour {

    private void Start () {
        var name = "StaticObjectsPropertyPanel";
        var panel = Instantiate ( Global.Data.GetNamedAssets<GameObject> ( name ) , transform );
        var rectTransform = panel.transform as RectTransform;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;

        panel.name = "EditorLoadStaticScenePropertiesPanel";
    }
}
