using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class DoubleClickTests
    {
        [Fact]
        public void TwoClicksWithinHalfASecondActOnTheSelectionOnlyOnce()
        {
            var action = typeof(VAEditor2D).GetField("onDoubleClickAction", BindingFlags.Static | BindingFlags.NonPublic);
            int fired = 0;
            action.SetValue(null, (Action)(() => fired++));
            try
            {
                EngineLoop.RunFrame(1f);
                VAEditor2D.OnClickRev();
                Assert.Equal(0, fired);
                EngineLoop.RunFrame(0.2f);
                VAEditor2D.OnClickRev();
                Assert.Equal(1, fired);

                EngineLoop.RunFrame(1f);
                VAEditor2D.OnClickRev();
                EngineLoop.RunFrame(0.3f);
                EngineLoop.RunFrame(0.3f);
                VAEditor2D.OnClickRev();
                Assert.Equal(1, fired);
            }
            finally
            {
                action.SetValue(null, null);
            }
        }
    }
}
