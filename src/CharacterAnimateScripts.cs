/*
 * Empty MonoBehaviour base shared by the scale zoom-in and zoom-out scripts.
 */
using UnityEngine;

public class CharacterAnimateScripts : MonoBehaviour
{
    
}
