/*
 * Declares a class with no fields or methods.
 */
using UnityEngine;
using Vision;


public class CanvasLayerAnimateSystem
{
}
