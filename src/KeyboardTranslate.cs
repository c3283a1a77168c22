/*
 * Moves the object each frame along its own forward and right axes, driven by the Vertical and
 * Horizontal input axes and scaled by speed and frame time; enable false stops it.
 */
using UnityEngine;

public class KeyboardTranslate : MonoBehaviour {

    public bool enable = true;
    public float speed = 1;
    // Update is called once per frame
    void Update () {

        if (!enable)
        {
            return;
        }

        float tx = Input.GetAxis("Horizontal");
        float ty = Input.GetAxis("Vertical");

        transform.Translate(Vector3.forward * ty * speed * Time.deltaTime);
        transform.Translate(Vector3.right * tx * speed * Time.deltaTime);
    }
}
