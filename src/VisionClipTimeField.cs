/*
 * Keeps three linked time inputs consistent: a start field, an end field and a length field. The
 * state is only a start and a duration. Each field's submit event rewrites one of them, then
 * OnValueChanged clamps both and writes all three fields back. Tab or keypad Enter moves focus
 * from start to end to length, then to the submit button, which deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisionClipTimeField : MonoBehaviour
{
    [SerializeField] private VisionClipTimeFieldInput from;
    [SerializeField] private VisionClipTimeFieldInput to;
    [SerializeField] private VisionClipTimeFieldInput length;
    [SerializeField] private Button submitButton;

    private float start;
    private float duration;

    private VisionClipTimeField singleton;

    private void Start()
    {
        this.submitButton.onClick.AddListener(this.onSubmitButtonClicked);
        this.from.onSubmitTime.AddListener(this.fromTimeSubmited);
        this.to.onSubmitTime.AddListener(this.toTimeSubmited);
        this.length.onSubmitTime.AddListener(this.lengthTimeSubmited);
        this.start = 1.025f;
        this.duration = 3.2056f;
        this.OnValueChanged();

        this.singleton = this;
        this.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (CanSwapInputField()) this.SwapInputField();
    }

    private void lengthTimeSubmited(float arg0)
    {
        this.duration = arg0;
        this.OnValueChanged();
    }

    private void toTimeSubmited(float arg0)
    {
        // The end time is stored as a duration relative to start: with start 1.025, submitting 4
        // gives 2.975, while submitting 1 gives -0.025, which OnValueChanged raises to 0.1.
        this.duration = arg0 - this.start;
        this.OnValueChanged();
    }

    private void fromTimeSubmited(float arg0)
    {
        this.start = arg0;
        this.OnValueChanged();
    }

    private void OnValueChanged()
    {
        this.start = Mathf.Clamp(this.start, 0, Mathf.Infinity);
        // Start stays at 0 or above and duration at 0.1 or above, so the end field shows at least
        // start plus 0.1.
        this.duration = Mathf.Clamp(this.duration, 0.1f, Mathf.Infinity);
        this.from.SetTime(this.start);
        this.to.SetTime(this.start + this.duration);
        this.length.SetTime(this.duration);
    }

    private void SwapInputField()
    {
        // Each key press advances focus by only one step because every branch returns.
        if (this.from.Actived)
        {
            this.from.Deactive();
            this.to.Active();
            return;
        }

        if (this.to.Actived)
        {
            this.to.Deactive();
            this.length.Active();
            return;
        }

        if (this.length.Actived)
        {
            this.length.Deactive();
            this.submitButton.Select();
        }
    }

    private void onSubmitButtonClicked()
    {
        this.SetVisible(false);
    }

    private void SetVisible(bool v)
    {
        this.gameObject.SetActive(v);
    }

    private static bool CanSwapInputField()
    {
        return
            UserInputUtility.GetDown(KeyCode.Tab) ||
            UserInputUtility.GetDown(KeyCode.KeypadEnter);
    }
}
