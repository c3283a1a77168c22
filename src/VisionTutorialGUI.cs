/*
 * Base type for tutorial GUI components; adds nothing to RectMonoBehaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisionTutorialGUI : RectMonoBehaviour
{
}
