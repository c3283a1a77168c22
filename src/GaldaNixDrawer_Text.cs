using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文本行: 输入框显示属性的文本, 编辑结束时写回属性, 再发出 OnValueChanged.
/// </summary>
public class GaldaNixDrawer_Text : TalbevikCor.PropertyDrawer<GaldaNix_Text>
{
    [SerializeField] private InputField input;

    private void Start()
    {
        input.onEndEdit.AddListener(inputEndEdit);
    }

    private void inputEndEdit(string arg0)
    {
        // Written and raised on every end of edit, even when the text is unchanged.
        reference.Value = arg0;
        reference.OnValueChanged?.Invoke();
    }

    public override void Refresh()
    {
        input.text = reference.Value;
    }

    public override void SetProperty(GaldaNix_Text property)
    {
        reference = property;
        FieldText.text = reference.FieldName;
        // Setting text does not raise onEndEdit, so showing the value writes nothing back.
        input.text = reference.Value;
    }
}
