/*
 * TextMeshPro version of the number box: Start limits the field to decimal input, routes changes
 * and onSubmit to the base handlers and loads the starting value with SetDirty. Text applies on
 * submit rather than on end of edit.
 */
using TMPro;
using UnityEngine;

public class NumberBoxTMP : IN_NumberBox {
    [SerializeField]
    private TMP_InputField InputField;

    protected override void Start() {
        base.Start();
        InputField.contentType = TMP_InputField.ContentType.DecimalNumber;
        InputField.onValueChanged.AddListener(InputFieldTextChanged);
        InputField.onSubmit.AddListener(InputFieldTextSubmit);
        SetDirty();
    }

    protected override void SetInputFieldText(string txt) {
        InputField.text = txt;
    }

    protected override string GetInputString() {
        if (!InputField) {
            return string.Empty;
        }
        return InputField.text;
    }
}
