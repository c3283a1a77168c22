/*
 * Shrinks the object from MaximalSize toward zero after it is enabled, then deactivates the object
 * and removes this component.
 */
using UnityEngine;

public class TransformScaleZoomOut : CharacterAnimateScripts
{
    public float MinimalSize = 0.05f;
    public float Speed = 4;

    internal float MaximalSize = 1;

    private float enabledTime;

    private void OnEnable()
    {
        enabledTime = Time.time;
    }
    // Update is called once per frame
    void Update()
    {
        float d = Time.time - enabledTime;
        // With a Speed of 4 and a MinimalSize of 0.05, the value reaches 0.05 after 0.2375 s and
        // the shrink stops.
        float myValue = 1 - d * Speed;

        myValue = Mathf.Clamp01(myValue);
        transform.localScale = Vector3.one * myValue * MaximalSize;
        if (myValue <= 0 || myValue <= MinimalSize)
        {
            onRich();
        }
    }

    void onRich()
    {
        // Deactivating the object leaves the last small scale on the transform.
        gameObject.SetActive(false);
        Destroy(this);
    }
}
