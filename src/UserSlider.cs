using UnityEngine;
using UnityEngine.UI; //for the UI using

/// <summary>
/// Adds no members and behaves as a plain Unity Slider.
/// </summary>
public class UserSlider : Slider
{
}
