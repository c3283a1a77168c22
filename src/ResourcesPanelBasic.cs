/*
 * Empty MonoBehaviour base for resource panel types; it adds no members.
 */
using UnityEngine;


public class ResourcesPanelBasic:MonoBehaviour
{

}
