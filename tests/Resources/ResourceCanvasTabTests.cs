/*
 * Wires three tab toggles and three pages into an EditorUICanvasResource by reflection and checks
 * that turning a tab on shows its page alone and sets the Animator's TabIndex to its index.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ResourceCanvasTabTests
{
    [Fact]
    public void TurningATabOnShowsOnlyItsPageAndTellsTheAnimator()
    {
        var canvas = UiKit.Add<EditorUICanvasResource>("canvas");
        var anim = canvas.gameObject.AddComponent<Animator>();
        var tabs = new Toggle[3];
        var pages = new ResourcePanelCanvasPage[3];
        for (int i = 0; i < 3; i++)
        {
            tabs[i] = UiKit.Add<Toggle>("tab" + i, canvas.gameObject);
            pages[i] = UiKit.Add<ResourcePanelCanvasPage>("page" + i, canvas.gameObject);
        }
        UiKit.Set(canvas, "anim", anim);
        UiKit.Set(canvas, "itemTabs", tabs);
        UiKit.Set(canvas, "PagesToItems", pages);
        UnityEngine.EngineLoop.RunFrame();

        tabs[1].isOn = true;
        // Turning the tab off again changes nothing: page 1 stays the only one shown.
        tabs[1].isOn = false;

        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(pages, p => p.gameObject.activeSelf));
        Assert.Equal(1f, anim.GetFloat("TabIndex"));
    }
}
