/*
 * A Text subclass that shows a 0..1 value as a one-decimal percentage, e.g. 0.5 gives "50.0%".
 */
using UnityEngine.UI;

public class SliderProgressTextComponent : Text
{
    public void SetProgress(float value)
    {
        text = (value * 100).ToString("0.0") + "%";
    }
}
