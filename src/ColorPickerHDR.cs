/*
 * Drives an HDR color picker panel that edits the color of one HDRColorBlock at a time.
 * EnablePicker stores the block in static state and activates the single instance, whose OnEnable
 * places the panel next to the block and loads the block's color. Hue, saturation/value and RGB
 * byte sliders are kept in step with each other. Every edit writes the base color and the
 * intensity back to the active block. A static flag stops the hue handler from running while an
 * RGB slider edit is moving the hue and SV controls.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorPickerHDR : MonoBehaviour
{
    [Header("Properties")]
    RectTransform mainBody;

    /// <summary>
    /// Set in Start; EnablePicker activates the picker through it.
    /// </summary>
    static ColorPickerHDR singleInstance;

    [SerializeField]
    Button closeButton1;
    [SerializeField] Button closeButton2;

    [SerializeField]
    Graphic svGraphic;
    [SerializeField]
    ColorPickerHDRSlider R;
    [SerializeField]
    ColorPickerHDRSlider G;
    [SerializeField]
    ColorPickerHDRSlider B;

    [SerializeField]
    ColorPickerDragHandle svHandle;
    [SerializeField]
    ColorPickerHDRHueProvider hue;
    [SerializeField]
    ColorPickerHDRIntensity intensity;

    [SerializeField]
    Graphic okImage;

    /// <summary>
    /// While true, KeyValue_HUE_Changed returns at once, so hue or SV changes made by
    /// UpdateValueByRGBSlide cannot feed back into the RGB sliders.
    /// </summary>
    static bool lockhsvChangeEvent = false;

    private void Start()
    {
        R.onValueChanged.AddListener(Slider_R_Changed);
        G.onValueChanged.AddListener(Slider_G_Changed);
        B.onValueChanged.AddListener(Slider_B_Changed);
        svHandle.PointerPositionChanged.AddListener(KeyValue_SV_Changed);
        hue.onHueChanged.AddListener(KeyValue_HUE_Changed);
        intensity.onIntensityChanged.AddListener(KeyValue_Intensity_Changed);

        closeButton1.onClick.AddListener(CloseButtonClicked);
        if (closeButton2) closeButton2.onClick.AddListener(CloseButtonClicked);

        // The picker starts hidden; hasRunStart is set last, so OnEnable does nothing until Start
        // has finished.
        mainBody = transform.GetChild(1) as RectTransform;
        singleInstance = this;
        gameObject.SetActive(false);

        hasRunStart=true;
    }
    void OnDestroy()
    {
        singleInstance = null;
    }

    /// <summary>
    /// Slider values are bytes in 0–255, scaled here to 0–1 components with alpha 1.
    /// </summary>
    Color GetBaseColor() => new Color(R.Value / 255f, G.Value / 255f, B.Value / 255f);

    void SetBaseColor(Color col)
    {
        var rgb = col.HDR(out var intens);
        UpdateRGBSliderColor(rgb);
        intensity.SetIntensity(intens);
    }

    private void KeyValue_Intensity_Changed(float arg0)
    {
        var intens = intensity.GetValue();
        okImage.materialForRendering.SetFloat("_Intensity", intens);
        UpdateOkImageColor();
        UpdateIntensityCardDisplay();
        ColorPickerValueChanged();
    }

    void UpdateOkImageColor()
    {
        okImage.materialForRendering.color = GetBaseColor();
    }

    /// <summary>
    /// Rebuilds the RGB sliders from hue plus the SV handle position, then refreshes the previews
    /// and the active block.
    /// </summary>
    private void KeyValue_HUE_Changed(float arg0)
    {
        if (lockhsvChangeEvent) return;

        var h = hue.ComputeHUE();
        svGraphic.materialForRendering.SetFloat("_Hue", h);

        var sv= svHandle.GetSV();

        // With hdr false the result stays within 0–1, so the byte casts in SetRGBBaseColor stay in
        // range.
        var c = UnityEngine.Color.HSVToRGB(h, sv.x, sv.y, false);

        SetRGBBaseColor(c);
        UnityEngine.Color b = c;
        UpdateRGBSliderColor(b);
        intensity.SetHDR(c.HDR(intensity.GetValue()));
        UpdateOkImageColor();
        ColorPickerValueChanged();
    }

    void SetRGBBaseColor(Color hsvColor)
    {
        // The casts truncate: a component of 0.5 gives 127.5, which becomes 127.
        R.Set((byte)(hsvColor.r * 255));
        G.Set((byte)(hsvColor.g * 255));
        B.Set((byte)(hsvColor.b * 255));
    }

    void UpdateRGBSliderColor(Color hdr)
    {
        R.SetHDR(hdr);
        G.SetHDR(hdr);
        B.SetHDR(hdr);
    }

    void UpdateIntensityCardDisplay()
    {
        intensity.SetHDR(GetBaseColor().HDR(intensity.GetValue()));
    }

    /// <summary>
    /// The argument is ignored because the hue handler reads both hue and SV itself.
    /// </summary>
    private void KeyValue_SV_Changed(Vector2 arg0)
    {
        KeyValue_HUE_Changed(0);
    }

    private void Slider_B_Changed(int B)
    {
        UpdateValueByRGBSlide();
    }

    void UpdateValueByRGBSlide()
    {
        // The lock is cleared only after hue and SV have been set, so the hue handler cannot
        // overwrite the byte values the user just chose.
        lockhsvChangeEvent = true;
        var c = GetBaseColor();
        var rgbinBW = c;
        UpdateRGBSliderColor(rgbinBW);
        Color.RGBToHSV(c, out var h, out var s, out var v);
        svHandle.SetSV(s, v);
        hue.SetHUE(h);
        UpdateOkImageColor();
        lockhsvChangeEvent = false;
        UpdateIntensityCardDisplay();
        ColorPickerValueChanged();
    }

    private void Slider_G_Changed(int G)
    {
        UpdateValueByRGBSlide();
    }

    private void Slider_R_Changed(int R)
    {
        UpdateValueByRGBSlide();
    }
    
    /// <summary>
    /// Pushes the slider color and the intensity into the active block.
    /// </summary>
    void ColorPickerValueChanged()
    {
        var col = GetBaseColor();
        var int_hz_v = intensity.GetValue();
        activeHDR.Intensity = int_hz_v;
        activeHDR.HDRBase = col;
    }

    Color hsv2hdrColor(float h,float s,float v)
    {
        var col=Color.HSVToRGB(h,s,v);
        // Only the returned color is used; the intensity output is dropped.
        return col.HDR(out _);
    }

    void updateIntensity(float v)
    {
        intensity.SetIntensity(v);
        okImage.materialForRendering.SetFloat("_Intensity", v);
    }
    void updateRGBSliderHDRColor(Color hdr)
    {
        // Alpha is forced to 1 on this local copy only, because Color is a struct.
        hdr.a = 1;
        R.SetFloat(hdr.r);
        G.SetFloat(hdr.g);
        B.SetFloat(hdr.b);
        R.SetHDR(hdr);
        G.SetHDR(hdr);
        B.SetHDR(hdr);
        okImage.materialForRendering.color = hdr;
        // GetColor reads the hue and SV already set by setBaseColorInside.
        intensity.SetHDR(GetColor());
    }


    void setBaseColorInside(Color hdr)
    {
        Color.RGBToHSV(hdr, out var h, out var s, out var v);
        hue.SetHUE(h);
        svHandle.SetSV(s, v);
        svGraphic.materialForRendering.SetFloat("_Hue", h);
    }

    bool hasRunStart;

    /// <summary>
    /// Keeps H, S and V quantized to 1/360, 1/100 and 1/100 steps.
    /// </summary>
    public class ColorHDR
    {
        public static int ratio_hue = 360, ratio_saturation = 100, ratio_brightness = 100;
        public FloatProperty H, S, V;
        public float Intensity;
        public ColorHDR()
        {
            H = new FloatProperty(ratio_hue);
            S = new FloatProperty(ratio_saturation);
            V = new FloatProperty(ratio_brightness);
        }
        public void SetColor(UnityEngine.Color col)
        {
            UnityEngine.Color.RGBToHSV(col, out var _h, out var _s, out var _v);
            H.Value = _h;
            S.Value = _s;
            V.Value = _v;
        }
        public static implicit operator UnityEngine.Color(ColorHDR hdr)
        {
            // Converts with hdr true, so V above 1 can give components above 1.
            return UnityEngine.Color.HSVToRGB(hdr.H, hdr.S, hdr.V, true);
        }
    }

    public class FloatProperty 
    {
        int _v;
        /// <summary>
        /// Stores the value as a truncated integer count of 1/Step units. With Step 100, 0.1234 is
        /// stored as 12 and reads back as 0.12.
        /// </summary>
        public float Value { get => _v / (float)Step; set => _v = (int)(value * Step); }
        public static implicit operator float(FloatProperty p) => p.Value;
        readonly int Step;
        public FloatProperty(int step = 100)
        {
            Step = step;
        }
    }
    void OnEnable()
    {
        if (!hasRunStart) return;
        if (!mainBody) return;

        // With no active block the picker hides itself again.
        if (activeHDR){
            var canv = activeHDR.GetComponentInParent<Canvas>();
            var sca = activeHDR.transform.lossyScale.x;
            // Takes the block's offset from the canvas position, divides it by the block's x scale
            // and adds half the screen size. With scale 1, an offset of (100, 50) on a 1920×1080
            // screen gives (1060, 590).
            Vector2 newPos = (Vector2)((activeHDR.transform.position-canv.transform.position)/sca+new Vector3(Screen.width,Screen.height)*0.5f);          
            var rect = mainBody.rect;
            // Clamping keeps the panel on screen, using its own size as the margin.
            newPos.y = Mathf.Clamp(newPos.y,rect.height,Screen.height-80);
            newPos.x = Mathf.Clamp(newPos.x, rect.width, Screen.width - rect.width);
            mainBody.anchoredPosition = newPos;          
            SetColor(activeHDR.HDR);
        }
        else{
            gameObject.SetActive(false);
        }
    }

    void CloseButtonClicked()
    {
        gameObject.SetActive(false);
    }
    

    public Color GetColor()
    {
        // Hue and SV define the base color; intensity is then applied through the HDR extension.
        var b = svHandle.GetSV();
        var col= hsv2hdrColor(hue.ComputeHUE(), b.x, b.y);
        var int_hz_v = intensity.GetValue();
        return col.HDR(int_hz_v);
    }

    public void SetColor(Color color)
    {
        // Splits the input into a base color and an intensity value, which go to the hue/SV
        // controls, the sliders and the intensity control.
        var col = color.HDR(out var v);
        setBaseColorInside(col);
        updateRGBSliderHDRColor(col);
        updateIntensity(v);
    }

    internal static void EnablePicker(HDRColorBlock block)
    {
        // The block is held in static state, so only one block is edited at a time; activation
        // runs OnEnable.
        activeHDR = block;
        singleInstance.gameObject.SetActive(true);
    }

    static HDRColorBlock activeHDR;
    protected void UpdateBaseColor(UnityEngine.Color c)
    {
    }

    
    protected void UpdateH(float value)
    {
    }

    protected void UpdateS(float value)
    {
    }

    protected void UpdateB(float value)
    {
    }

    protected void UpdateRGB(Color RGB)
    {
    }

    protected void UpdateHUEGUI(float hue)
    {
        this.hue.SetHUE(hue);
    }

    protected void UpdateSGUI(float saturation)
    {

        // Replaces saturation and keeps the handle's current value.
        var b = svHandle.GetSV();
        svHandle.SetSV(saturation, b.y);
    }

    protected void UpdateVGUI(float value)
    {
        // Replaces value and keeps the handle's current saturation.
        var b = svHandle.GetSV();
        svHandle.SetSV(b.x,value);
    }

    protected void UpdateSliderR256(byte v)
    {
        R.Set(v);
    }

    protected void UpdateSliderG256(byte v)
    {
        G.Set(v);
    }

    protected void UpdateSliderB256(byte v)
    {
        B.Set(v);
    }

    
    protected void UpdateSliderIntensity(float v)
    {
        intensity.SetIntensity(v);
    }
}
