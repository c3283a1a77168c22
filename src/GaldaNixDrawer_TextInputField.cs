/*
 * Unity component whose Start hook, run once before the first frame, does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaldaNixDrawer_TextInputField : MonoBehaviour
{
    void Start()
    {

    }
}
