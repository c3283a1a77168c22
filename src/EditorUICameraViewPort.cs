/*
 * Insets this rect by the SceneMainRectToCamera padding each time the resolution changes.
 */
using UnityEngine;

public class EditorUICameraViewPort : RectMonoBehaviour
{
    RectOffset padding { get => SceneMainRectToCamera.Singleton.Padding; }

    protected override void Start()
    {
        FindObjectOfType<SceneMainRectToCamera>()
            .OnResolutionChanged.AddListener(ResolutionChanged);
    }

    private void ResolutionChanged(int arg0, int arg1)
    {
        Rect.offsetMin = new Vector2(padding.left, padding.bottom);
        // Negated so the right and top padding pull the edges inward.
        Rect.offsetMax = -new Vector2(padding.right, padding.top);
    }
}
