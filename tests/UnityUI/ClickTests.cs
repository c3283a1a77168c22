/*
 * Tests how PointerEventHandler classifies clicks, through a mediator registered on the shared
 * Facade that records notification names in order. Each click is followed by a 0.1 s frame. A
 * click far from the previous one, or after a longer gap, starts a new single click, and a click
 * reported during a drag sends nothing. The mediator is removed in the finally block because
 * Facade.instance outlives the test.
 */
using System.Collections.Generic;
using TalbevikCor.MVC.Core;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ClickTests
{
    class Clicks : IMediator
    {
        public List<string> heard = new List<string>();
        public string mediatorName { get; set; } = "pointer clicks";
        public string[] listNotificationInterests() => new[] { "click", "double click" };
        public void HandleNotification(Notification n) => heard.Add(n.name);
        public void SendNotification(string name, object data) { }
    }

    [Fact]
    public void ASecondClickSoonAndCloseIsADoubleClickAndAThirdStartsOver()
    {
        var clicks = new Clicks();
        Facade.instance.RegisterMediator(clicks);
        var handler = new GameObject("object").AddComponent<PointerEventHandler>();
        void Click(float x, float y)
        {
            var e = UiKit.Pointer();
            e.position = new Vector2(x, y);
            handler.OnPointerClick(e);
            EngineLoop.RunFrame(0.1f);
        }
        try
        {
            EngineLoop.RunFrame(1f);
            Click(100, 100);
            // (103,104) is sqrt(3*3 + 4*4) = 5 pixels from (100,100), so it still counts as close
            // enough.
            Click(103, 104);
            Click(103, 104);
            Assert.Equal(new[] { "click", "double click", "click" }, clicks.heard);

            // soon but more than 5 pixels away, or close but late: a new single click
            Click(120, 104);
            EngineLoop.RunFrame(0.5f);
            Click(120, 104);
            Assert.Equal(new[] { "click", "double click", "click", "click", "click" }, clicks.heard);

            var drag = UiKit.Pointer();
            drag.dragging = true;
            handler.OnPointerClick(drag);
            Assert.Equal(5, clicks.heard.Count);
        }
        finally
        {
            Facade.instance.RemoveMediator(clicks.mediatorName);
            Object.Destroy(handler.gameObject);
        }
    }
}
