/*
 * Turns the On objects active and the Off objects inactive when the Toggle is on, and the reverse
 * when it is off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleOptions : MonoBehaviour
{
    [SerializeField]
    Toggle toggle;
    [SerializeField]
    GameObject[] On;
    [SerializeField]
    GameObject[] Off;
    private void Reset()
    {
        // Reset searches this object and its children, so the toggle may sit on a child.
        toggle = GetComponentInChildren<Toggle>();
    }
    private void Awake()
    {
        toggle.onValueChanged.AddListener(OnStateChange);
        // Applied once at Awake so the objects match the toggle's starting state before any change
        // event fires.
        OnStateChange(toggle.isOn);
    }
    private void OnStateChange(bool arg0)
    {
        // A null array is skipped, so only one of the two lists needs to be set.
        if (On != null)
            for (int i = 0; i < On.Length; i++)
            {
                On[i].gameObject.SetActive(arg0);
            }
        if (Off != null)
            for (int i = 0; i < Off.Length; i++)
            {
                Off[i].SetActive(!arg0);
            }
    }
}
