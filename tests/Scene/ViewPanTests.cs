/*
 * Checks ViewTool_Translate panning. Begin takes the press point, and each Update moves the view
 * against the pointer's travel by 0.002 per pixel times the view's height, with the height used
 * never below 0.25. The view is registered as the controller's special target for the test, and
 * that target and the mouse position are reset in finally.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ViewPanTests
{
    [Fact]
    public void DraggingPansTheViewAgainstThePointerByAStepSetByItsHeightWhenThePressBegan()
    {
        var mouse = Input.mousePosition;
        var view = new GameObject("view ball");
        try
        {
            UiKit.Set(typeof(ViewController), "specialTarget", new ViewControlTarget(view.transform, () => true) { Input = new ViewControllerInputUserInputil() });
            view.transform.position = new Vector3(0, 100, 0);
            var pan = new ViewTool_Translate();
            Input.mousePosition = new Vector3(300, 200, 0);
            pan.Begin(view.transform);
            // The pointer travels 10 px right and 5 px up from the press point.
            Input.mousePosition = new Vector3(310, 205, 0);
            pan.Update(view.transform);
            // 0.002 a pixel times a height of 100: 10 px right moves 2 left, 5 px up moves 1 down
            Assert.Equal(-2f, view.transform.position.x, 4);
            Assert.Equal(99f, view.transform.position.y, 4);

            // close to the ground the step stops shrinking at a height of 0.25
            view.transform.position = new Vector3(0, 0.01f, 0);
            // Begin is called again, so the press point becomes (310, 205) and the following move
            // is 100 px to the right.
            pan.Begin(view.transform);
            Input.mousePosition = new Vector3(410, 205, 0);
            pan.Update(view.transform);
            // The height of 0.01 is raised to 0.25, giving −100 × 0.002 × 0.25 = −0.05.
            Assert.Equal(-100 * 0.002f * 0.25f, view.transform.position.x, 4);
        }
        finally
        {
            UiKit.Set(typeof(ViewController), "specialTarget", null);
            Input.mousePosition = mouse;
            Object.DestroyImmediate(view);
        }
    }
}
