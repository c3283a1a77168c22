/*
 * Rotates the object each frame by how far the mouse moved since the previous frame, then zeroes
 * roll. Horizontal movement turns it about its up axis and vertical movement about its right axis.
 * With enableMouseRightView, it rotates only while the right button is held.
 */
using UnityEngine;

public class MouseView : MonoBehaviour
{
    public bool enable = true;
    public float speed = 35;

    private Vector2 mousePosition = Vector2.zero;

    public bool enableMouseRightView = true;
    void OnEnable()
    {
        mousePosition =Input.mousePosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (enableMouseRightView)
        {
            if (!enable)
            {
                // Re-reading the position while the button is up keeps the first held frame from
                // jumping by the whole idle movement.
                OnEnable();
            }
            enable = Input.GetMouseButton(1);
        }

        if (!enable)
        {
            return;
        }

        Vector2 delta = (Vector2)Input.mousePosition - mousePosition;

        // Storing the position now makes the next delta cover exactly one frame.
        OnEnable();

        float deltX = delta.x;
        float deltY = delta.y;
        transform.Rotate(Vector3.up, deltX*speed*Time.deltaTime);
        transform.Rotate(Vector3.right, -deltY * speed * Time.deltaTime);

        Vector3 e = transform.eulerAngles;
        e.z = 0;
        transform.eulerAngles = e;
    }
}
