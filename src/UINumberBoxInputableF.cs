/*
 * Adds a text field to the float number box. The field shows the current value with two decimals,
 * and when editing ends its text is parsed and applied as the new value.
 */
using System.Globalization;
using UnityEngine.UI;
using UnityEngine;

public class UINumberBoxInputableF : UINumberBoxF {

    public InputField valueInputField;

    /// <summary>
    /// Set while this code writes to the field or applies an edit, so that a re-entrant end-edit
    /// callback returns early.
    /// </summary>
    bool LockEvent;

    /// <summary>
    /// Listeners are attached before base.Start applies the default, so the field already shows
    /// that first value.
    /// </summary>
    protected override void Start () {
        if (valueInputField) {
            valueInputField.contentType = InputField.ContentType.DecimalNumber;
            valueInputField.onEndEdit.AddListener(OnInputFieldSubmitValue);
            base.OnValueChanged.AddListener(ChangeTxtValue);
        }
        base.Start();
    }

    protected virtual void ChangeTxtValue (float value) {
        LockEvent = true;
        valueInputField.text = value.ToString("F", CultureInfo.InvariantCulture);
        LockEvent = false;
    }

    private void OnInputFieldSubmitValue (string arg0) {
        Debug.Log(this.name + " value has changed.");
        if (LockEvent) {
            return;
        }

        LockEvent = true;

        // A comma is read as the decimal point. Text that doesn't parse is ignored and leaves the
        // value unchanged.
        if (float.TryParse(arg0.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var x)) {
            this.SetValue(x);
            // Writes the clamped value back into the field: typing 5 with a max of 1 shows 1.00.
            ChangeTxtValue(this.Value);
        }

        LockEvent = false;


    }
}
