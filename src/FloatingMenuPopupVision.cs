/*
 * Generic base for floating popups that follow one selected scene object. Each closed generic type
 * keeps its own static instance, set in Start, and SetActive stores the target and then shows the
 * panel. Every frame, Update hides the panel once the editor selection no longer matches the
 * target; otherwise it moves the panel beside the target on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingMenuPopupVision<T> : FloatingMenuPopup where T : SceneObjectMono
{
    protected static FloatingMenuPopupVision<T> instance;
    protected T activeObject;
    protected override void Start()
    {
        instance = this;
        Hide();
    }
    protected virtual void Update()
    {
        if (shouldClosePanel())
        {
            Hide();
            return;
        }
        updatePanelLocation();
    }
    protected virtual bool shouldClosePanel()
    {
        if (activeObject)
        {
            var gameObject = VAEditor.RuntimeEditor_BT?.Selection?.activeGameObject;
            if (gameObject)
            {
                return (!(ReferenceEquals(gameObject, activeObject.gameObject)));
            }
        }
        return true;
    }

    protected virtual Vector2 offset { get; } = new Vector2(200, 50);
    protected virtual void updatePanelLocation()
    {
        Vector2 position = Camera.main.WorldToScreenPoint(activeObject.transform.position);
        position += SceneMainRectToCamera.RectPosition;
        // Screen.width / 2 is integer division. Example: an object at screen (1000, 600) with a
        // zero RectPosition on a 1920x1080 screen gives (40, 60), and the offset (200, 50) makes
        // (240, 110).
        position -= new Vector2(Screen.width / 2, Screen.height / 2);
        UpdateLocation(position + offset);
    }

    public static void SetActive(T obj)
    {
        if (instance)
        {
            // The target is set before Show because subclass Show overrides read activeObject.
            instance.activeObject = obj;
            instance.Show();
        }

    }

    public static void Deactive()
    {
        instance?.Hide();
    }
}
