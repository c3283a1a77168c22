/*
 * Number box backed by a legacy InputField. Start wires text changes to InputFieldTextChanged and
 * end of edit to InputFieldTextSubmit, then calls SetDirty to load the starting value. The
 * interactable setter writes one flag to the field and both buttons, but the getter returns true
 * if any of them is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberBox : IN_NumberBox {
    [SerializeField]
    private InputField InputField;
    public bool interactable {
        get {
            bool val = false;
            if (InputField) {
                val |= InputField.interactable;
            }
            if(Button_add) {
                val |= Button_add.interactable;
            }
            if (Button_reduce) {
                val |= Button_reduce.interactable;
            }
            return val;
        }set {
            if (InputField) {
                InputField.interactable=value;
            }
            if (Button_add) {
                Button_add.interactable = value ;
            }
            if (Button_reduce) {
                Button_reduce.interactable = value ;
            }
        }
    }
    protected override void Start() {
        base.Start();
        if (!InputField) {
            print(VisionHelper.GetFullName( transform)+ " has not input field (number box),wich may casuse some problem");            
        }
        InputField.onValueChanged.AddListener(InputFieldTextChanged);
        InputField.onEndEdit.AddListener(InputFieldTextSubmit);

        SetDirty();
    }

    protected override string GetInputString() {
        if (!InputField) {
            return string.Empty;
        }
        return InputField.text;
    }

    protected override void SetInputFieldText(string txt) {
        // Setting text fires the field's onValueChanged, not onEndEdit, so write-backs do not
        // resubmit.
        InputField.text = txt;
    }
}
