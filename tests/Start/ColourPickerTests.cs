using UnityEngine;
using UnityEngine.UI;
using Xunit;

public partial class StartTests
{
    // The properties panel's colour row (the start's drawer): its pick button opens the started picker, whose colour
    // goes to the row; closing the picker records it in the history; a hex typed into the row sets the colour; a click
    // on an HDR colour block opens the HDR picker.
    [Fact]
    public void AColourRowTakesThePickersColourAndATypedHex()
    {
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "RGBA(0.000, 1.000, 0.000, 1.000)", "history True", "RGBA(1.000, 1.000, 0.000, 1.000)", "HDR picker open" },
            InOwnDomain<StartProbe>(probe => probe.PickColour()));
    }

    public partial class StartProbe
    {
        public string[] PickColour()
        {
            VisionStart.SetUp();
            Frames(90);
            var panel = Object.FindObjectOfType<DynamicPropertiesDrawer>();
            var row = Object.Instantiate((GaldaNixDrawer_Color)UiKit.Call(typeof(DynamicPropertiesDrawer), "GetDrawerPrefab", "color"), panel.transform);
            var colour = new GaldaNix_Color { FieldName = "颜色", Value = Color.red };
            row.SetProperty(colour);
            Frames(2);
            ((Button)UiKit.Get(row, "pickColor")).onClick.Invoke();
            var picker = (Evravel.ColorPicker)UiKit.Get(typeof(Evravel.ColorPicker), "Picker");
            picker.SetColor(Color.green);
            Frames(2);
            seen.Add(colour.Value.ToString());
            ((Button)UiKit.Get(picker, "CloseButton")).onClick.Invoke();
            Frames(2);
            seen.Add("history " + System.Array.Exists(picker.GetComponentsInChildren<ColorPickerColorPresetHistoryBlock>(true), b => b.targetGraphic.color == Color.green));
            var hex = (InputField)UiKit.Get(row, "hexString");
            hex.text = "ff0";
            hex.onEndEdit.Invoke(hex.text);
            seen.Add(colour.Value.ToString());
            var block = new GameObject("block", typeof(RectTransform)).AddComponent<HDRColorBlock>();
            block.transform.SetParent(panel.transform, false);
            block.OnPointerClick(UiKit.Pointer());
            Frames(2);
            if (Object.FindObjectOfType<ColorPickerHDR>()) seen.Add("HDR picker open");
            return Frames(2) ? seen.ToArray() : new[] { error };
        }
    }
}
