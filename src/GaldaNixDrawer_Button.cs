/*
 * Shows a GaldaNix_Button as a labelled button. SetProperty copies the field name and button text,
 * and each click calls the property's Action.
 */
using UnityEngine;
using System;
using TalbevikCor;
using UnityEngine.UI;

public class GaldaNixDrawer_Button : PropertyDrawer<GaldaNix_Button>
{
    [SerializeField]
    private Button btn;
    [SerializeField]
    private Text btnText;
    void Start()
    {
        btn.onClick.AddListener(OnButtonCLicked);
    }

    void OnButtonCLicked()
    {
        // A click before any property is set does nothing.
        reference?.Action();
    }

    public override void SetProperty(GaldaNix_Button property)
    {
        reference = property;
        FieldText.text = reference.FieldName;
        btnText.text = reference.ButtonText;
    }
}
