/*
 * Declares an empty component type with no behaviour of its own.
 */
using UnityEngine;

public class LPWWaterChunk : MonoBehaviour
{

}
