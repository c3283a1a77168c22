/*
 * Drives the camera-flag editor panel. It allocates a render texture sized to the preview image
 * and wires the apply and mode buttons to the CamerasGroupEditor singleton. It also keeps the
 * field-of-view and angle sliders and their text fields in step. Start must run before
 * UpdateTexture, since Start creates RT and registers this panel through SetGUIRoot. Slider
 * changes and finished text edits both go through set_fov or set_angle, which clamp the value and
 * write it back to both controls. Pointer enter and exit keep PointerStay current, so clicks over
 * the panel can be told apart from clicks elsewhere.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CamerasGroupEditorBehaviour : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private CamerasGroupEditorFlagButtons buttons;

    [SerializeField]
    private RawImage previewImage;

    [SerializeField]
    private GameObject no_previewImage;

    [SerializeField]
    private InputField fovInput;
    [SerializeField]
    private InputField angleInput;

    [SerializeField]
    private Slider fovSlider;

    [SerializeField]
    private Slider angleSlider;

    public RenderTexture RT { get; private set; }

    [SerializeField]
    private Button restore;

    [SerializeField]
    private RectTransform container;

    private bool pointerStay;

    public bool PointerStay => pointerStay;

  

    void Start()
    {
        // The preview texture takes the image rect's size with the fractions dropped, e.g. 320.7 ×
        // 180.4 gives 320 × 180.
        Rect r = previewImage.rectTransform.rect;
        int w = (int)r.width;
        int h = (int)r.height;
        RenderTexture rt = RenderTexture.GetTemporary(w, h);
        RT = rt;



        buttons.apply.onClick.AddListener(applyData);
        buttons.changeToFlash.onClick.AddListener(changeToFlash);
        buttons.changeToRoman.onClick.AddListener(changeToRoaming);
        fovInput.onEndEdit.AddListener(SetFovTex);
        angleInput.onEndEdit.AddListener(SetAngleTex);
        fovSlider.onValueChanged.AddListener(SetFovVal);
        angleSlider.onValueChanged.AddListener(SetAngleVal);
       
        // Registers this panel with the singleton, which reads its EditorCameraBehaviour; the flag
        // buttons then start hidden until Rev_On shows them.
        CamerasGroupEditor.SingltInstance.SetGUIRoot(this);
        SetButtonsVisible(false);
        
    }

    public void UpdateTexture(Timeline_Camera.FlagsDetail detail)
    {
        // Renders the preview camera at the flag's pose into RT, then shows RT in place of the
        // no-preview placeholder.
        CamerasGroupEditor.UpdateTemproryTex(RT,detail);
        previewImage.texture = RT;
        no_previewImage.gameObject.SetActive(false);
    }

    private void SetAngleVal(float arg0)
    {
        set_angle(arg0);
    }

    private void SetFovVal(float arg0)
    {
       set_fov(arg0);
    }

    private void SetAngleTex(string arg0)
    {
        // Commas become dots before an invariant-culture parse, so "12,5" reads as 12.5; text that
        // fails to parse changes nothing and stays as typed.
        if (float.TryParse(arg0.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float val))
        {
            set_angle(val);
        }
    }

    private void SetFovTex(string arg0)
    {
        if (float.TryParse(arg0.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float val))
        {
            set_fov(val);
        }
    }

    private void set_angle(float angle)
    {
        // Out-of-range values are pinned, e.g. 135 becomes 90 and the field shows "90.0". Setting
        // the slider raises onValueChanged, which re-enters here with the same clamped value, and
        // the inequality check then stops further updates.
        angle = Mathf.Clamp(angle, -90, 90);
        if (angleSlider.value != angle)
            angleSlider.value = angle;
        angleInput.text = angle.ToString("0.0");
    }
    private void set_fov(float fov)
    {
        fov = Mathf.Clamp(fov, 20, 120);
        if (fovSlider.value != fov)
            fovSlider.value = fov;
        fovInput.text = fov.ToString("0.0");

    }

    public void SetButtonsVisible(bool value = false)
    {
        buttons.gameObject.SetActive(value);
    }

    internal void TraceActiveModule()
    {
        container.gameObject.SetActive(true);
    }
    internal void ClearUI()
    {
        container.gameObject.SetActive(false);
    }

    private void changeToRoaming()
    {
        CamerasGroupEditor.SingltInstance.ChangeToRoaming();
    }

    private void changeToFlash()
    {
        CamerasGroupEditor.SingltInstance.ChangeToFlash();
    }

    private void applyData()
    {
       CamerasGroupEditor.SingltInstance.ApplyCurrentCameraData();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerStay = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerStay = false;
    }
}
