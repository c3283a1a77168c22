/*
 * Abstract MonoBehaviour base for resource panel clips, with no members.
 */
using UnityEngine;

public abstract class ResourcesPanelBasicClip:MonoBehaviour
{


}
