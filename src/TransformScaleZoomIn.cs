/*
 * Grows the object's scale from zero to MaximalSize over 1/Speed seconds after it is enabled, then
 * fixes the final size and removes this component.
 */
using UnityEngine;

public class TransformScaleZoomIn : CharacterAnimateScripts
{
    public float MaximalSize = 1;
    public float Speed = 4;

    private float enabledTime;

    private void OnEnable()
    {
        enabledTime = Time.time;
    }
    // Update is called once per frame
    void Update()
    {
        // With a Speed of 4, full size is reached 0.25 s after OnEnable.
        var value = (Time.time - enabledTime) * Speed;
        value = Mathf.Clamp01(value);
        transform.localScale = Vector3.one * value * MaximalSize;
        if(value>= 1)
        {
            onRich();
        }
    }

    void onRich()
    {
        transform.localScale = Vector3.one * MaximalSize;
        Destroy(this);
    }

    internal void Init()
    {
        // Init starts from zero scale before activating the object, so the object grows in from
        // nothing.
        transform.localScale = Vector3.zero;  
        gameObject.SetActive(true);
    }
}
