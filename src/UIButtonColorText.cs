/*
 * Colour item that fades the Text on its own object when a button's state changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIButtonColorText : UIButtonColorItemUGUI<Text>
{

}
