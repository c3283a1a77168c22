/*
 * Sets a Graphic's color each frame to OnColor or OffColor following a Toggle's isOn value.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Graphic))]
public class UserToggleColor : MonoBehaviour
{
    [SerializeField]
    Toggle toggle;
    public Color OnColor = new Color(0.3764706f, 0.57254905f, 0.90588236f, 1);
    public Color OffColor = new Color(0.3764706f, 0.3764706f, 0.3764706f, 1);
    Graphic graphic;
    private void Start()
    {
        graphic = GetComponent<Graphic>();
        // The search order is the serialized field, then this object, then the parents; without a
        // toggle the component removes itself.
        if (!toggle)
            toggle = GetComponent<Toggle>();
        if (!toggle)
            toggle = GetComponentInParent<Toggle>();
        if (!toggle)
            DestroyImmediate(this);
    }

    private void Update()
    {
        // Runs every frame, so the color always follows the toggle even when it is changed without
        // an event.
        graphic.color = toggle.isOn ? OnColor : OffColor;
    }

    private void Reset()
    {
        toggle = GetComponent<Toggle>();
        if (!toggle)
            toggle = GetComponentInParent<Toggle>();
    }
}
