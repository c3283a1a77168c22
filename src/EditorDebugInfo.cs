/*
 * Each frame draws three debug lines from raycasts: the main camera's forward ray in color1, the
 * ray through UserInputUtility.MousePosition in color2, and
 * UserInputUtility.mainCameraToScreenPointRay in color3.
 */
using UnityEngine;

public class EditorDebugInfo : MonoBehaviour {
    [SerializeField] private Color color1 = Color.green;
    [SerializeField] private Color color2 = Color.red;
    [SerializeField] private Color color3 = Color.blue;


    private void OnGUI()
    {
    }

    private void Update()
    {
        var mcamera = Camera.main;
        var ray = mcamera. ScreenPointToRay( UserInputUtility.MousePosition);
        debugRay(new Ray(mcamera.transform.position,mcamera.transform.forward), color1);
        debugRay(ray, color2);
        debugRay(UserInputUtility.mainCameraToScreenPointRay, color3);
    }

    /// <summary>
    /// The line stops at the first physics hit, or runs 25 units along the ray when nothing is hit.
    /// </summary>
    private void debugRay(Ray ray,  Color c) {
        if (Physics.Raycast(ray, out RaycastHit raycastHit))
        {
            //debug raycast
            Debug.DrawLine(ray.origin, raycastHit.point, c);
        }
        else
        {
            //debug raycast
            Debug.DrawLine(ray.origin, ray.GetPoint(25), c);
        }
    }
}
