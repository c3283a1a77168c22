/*
 * Checks UINumberBoxF. A range given as 1 then 0 works as 0 to 1, and the default 0.5 is reported
 * once the box starts. The add button stops at the maximum, and range fields changed later are
 * read again.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class NumberBoxFTests
{
    [Fact]
    public void TheBoxStartsAtItsDefaultStepsWithinItsRangeAndFollowsARangeChangedLater()
    {
        var go = new GameObject("box", typeof(RectTransform));
        go.SetActive(false);
        var box = go.AddComponent<UINumberBoxF>();
        var add = UiKit.Add<UIButton>("add", box.gameObject);
        try
        {
            UiKit.Set(box, "__add", add);
            UiKit.Set(box, "m_MinValue", 1f);
            UiKit.Set(box, "m_MaxValue", 0f);
            UiKit.Set(box, "m_DefaultValue", 0.5f);
            float said = -1;
            box.OnValueChanged.AddListener(v => said = v);
            box.gameObject.SetActive(true);
            EngineLoop.RunFrame();
            Assert.Equal(0.5f, said);
            // Six steps would pass 1, so the value rests at the maximum.
            for (int i = 0; i < 6; i++) add.OnClick.Invoke();
            Assert.Equal(1f, box.Value);
            UiKit.Set(box, "m_MaxValue", 2f);
            add.OnClick.Invoke();
            // With the maximum now 2, one more step from 1 gives 1.1, so the step is 0.1.
            Assert.Equal(1.1f, box.Value, 4);
            box.SetValue(-5f);
            // The range is now 1 to 2, so -5 clamps to 1.
            Assert.Equal(1f, said);
        }
        finally { Object.DestroyImmediate(box.gameObject); }
    }
}
