/*
 * Shows a fixed program name and version string in this GameObject's Text component at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationBarTitle : MonoBehaviour {
    Text txt;
    private void Start() {
        txt = GetComponent<Text>(); 
        txt.text = GetProgrammaDeclareion();
    }

    internal static string GetProgrammaDeclareion() =>
        "Studio3D 1.1.8 release ";
}
