/*
 * VisionEditorLayout carries a layout method and padding. The subclass exposes a static
 * full-screen mask button: SetOnMask shows it and stores the action run on click, and Clear hides
 * it. The most recently started instance is the one used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VisionEditorLayout : RectMonoBehaviour
{
    public VisionEditorLayoutMethod method;
    public RectOffset padding;
}

public class VisionEditorLayoutTopmostLow : VisionEditorLayout
{
    [SerializeField] Button lowestMask;
    private static VisionEditorLayoutTopmostLow activeInstance;

    Action callback;
    protected override void Start()
    {
        // The last instance to start replaces any earlier one.
        activeInstance = this;
        lowestMask.onClick.AddListener(maskWasClicked);
        lowestMask.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        activeInstance = null;
    }

    private void maskWasClicked()
    {
        callback?.Invoke();
    }

    protected override void OnDisable()
    {
        // Disabling drops the callback but leaves the mask's visibility unchanged.
        callback = null;
    }

    public static void SetOnMask(Action onclick)
    {
        // Does nothing when no instance has started or the last one was destroyed.
        if(activeInstance)
        {
            activeInstance.lowestMask.gameObject.SetActive(true);
            activeInstance.callback = onclick;
        }
    }

    public static void Clear()
    {
        if (activeInstance)
            activeInstance.lowestMask.gameObject?.SetActive(false);
    }
}
