/*
 * A canvas layer built from serialized references: it hands its prebuilt text and image components
 * to the base class and exposes editable properties for a background image. GetProperties always
 * returns a toggle for the background, and adds a colour property only while the background is
 * active in the hierarchy. Changing the toggle passes this layer to SetOn on the main dynamic
 * properties panel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class CanvasLayerCustom : ICanvasLayer
{

    [SerializeField] Canvas m_canvas;
    public override Canvas canvas => m_canvas;
    [SerializeField] VisionTextBehaviour[] myTexts;
    [SerializeField] VisionImageBehaviour[] myImages;
    /// <summary>
    /// TMPro texts get their save data updated before being returned; other text types are
    /// returned as they are.
    /// </summary>
    protected override VisionTextBehaviour[] GetPrebuildingTexts()
    {
        // The cast gives null for any text that is not TMPro, and the TMPro overload skips null,
        // so only TMPro texts have their save data updated.
        foreach (var t in myTexts)
            checkItem(t as VisionTextBehaviourTMPro);
        return myTexts;
    }
    protected override VisionImageBehaviour[] GetPrebuildinImages()
    {
        // Each image goes through the image overload of checkItem, which currently does nothing.
        foreach (var i in myImages)
            checkItem(i);
        return myImages;
    }
    /// <summary>
    /// Perform special inspect process to the given component
    /// </summary>
    private void checkItem(VisionImageBehaviour img)
    {
    }
    /// <summary>
    /// Perform special inspect process to the given component
    /// </summary>
    private void checkItem(VisionTextBehaviourTMPro txt)
    {
        if (txt != null) txt.UpdateSaveData();
    }

    [SerializeField] Image backGroundImage;

    public override IProperty[] GetProperties()
    {
        // activeInHierarchy is also false when a parent object is inactive, so the colour entry
        // can be missing even when the image's own object is enabled.
        if (backGroundImage.gameObject.activeInHierarchy)
            return new[]
            {
                EnableDisableBackgroundGraphic(),
                getSetBackGroundImageColor()
            };

        return new[]
        {
            EnableDisableBackgroundGraphic()
        };
    }



    IProperty EnableDisableBackgroundGraphic()
    {
        // The toggle reads and writes the background's active state directly; OnValueChanged then
        // runs EnableGraphicValueChanged.
        var p = new GaldaNix_bool
        {
            FieldName = "启用背景图像",
            Get = () => backGroundImage.gameObject.activeInHierarchy,
            Set = (v) =>
            {
                backGroundImage.gameObject.SetActive(v);
            },
            OnValueChanged = EnableGraphicValueChanged
        };
        return p;
    }

    void EnableGraphicValueChanged()
    {
        var panel = VAEditor.Editor.GetMainDynamicPropertiesPanel();
        panel.SetOn(this);
    }

    /// <summary>
    /// Holds a GameObject and a target state; running applies SetActive(State) to that object.
    /// </summary>
    class gameobjectStateDrive : HObjectBehaviour
    {
        public gameobjectStateDrive(GameObject go, bool state)
        {
            this.Go = go;
            State = state;
        }

        public GameObject Go { get; }
        public bool State { get; }

        public override void running()
        {
            Go.gameObject.SetActive(State);
        }
    }
    IProperty getSetBackGroundImageColor()
    {
        // The colour property reads and writes backGroundImage.color directly, with no copy kept
        // here.
        var p = new GaldaNix_Color() { FieldName = "背景颜色", Get = () => backGroundImage.color, Set = c => backGroundImage.color = c };
        return p;
    }

    bool isBackgroundActive() => backGroundImage.gameObject.activeInHierarchy;
    void setBackgroundActive(bool v) => backGroundImage.gameObject.SetActive(v);
}
