/*
 * An empty drawer type that relies on ResourceContentDrawer to show and hide its game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawerParticles : ResourceContentDrawer
{

}
