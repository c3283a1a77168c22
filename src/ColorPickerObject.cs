/*
 * An empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorPickerObject : MonoBehaviour
{
}
