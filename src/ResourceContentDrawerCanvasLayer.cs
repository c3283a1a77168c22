/*
 * An empty subclass that inherits only the game object activation toggled by Prepare and Recycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawerCanvasLayer : ResourceContentDrawer
{

}
