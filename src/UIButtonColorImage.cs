/*
 * Colour item that fades the Image on its own object when a button's state changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIButtonColorImage : UIButtonColorItemUGUI<Image>
{

}
