/*
 * A single recyclable swatch button whose image takes the color given to SetColor.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.UI;

public class ColorBlockItem : MonoBehaviour, IRecyclable
{
    public Button btn;
    // Start is called before the first frame update
    void Start()
    {
        btn.onClick.AddListener(SetColorPickerColor);
    }
    void SetColorPickerColor()
    {
    }
    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    internal void SetColor(Color color)
    {
        btn.image.color = color;
    }
}
