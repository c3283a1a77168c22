/*
 * Shows an object's name in an input field and writes it to the property only when editing ends,
 * not on each keystroke.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaldaNixDrawer_ObjectName : TalbevikCor.PropertyDrawer<GaldaNix_ObjectTitle>
{
	[SerializeField] private InputField objectNameField;

	private void Start()
	{
		objectNameField.onEndEdit.AddListener(nameFieldEndEdit);
	}

	private void nameFieldEndEdit(string arg0)
	{
		reference.Value = arg0;
	}

	public override void SetProperty(GaldaNix_ObjectTitle property)
	{
		reference = property;
		objectNameField.text = reference.Value;
	}
}
