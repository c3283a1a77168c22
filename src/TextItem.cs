/*
 * A screen text object that toggles its selection on each click and allows dragging only while the
 * 2D editor is active and the item is selected and not blocked. It hands out one
 * SceneObjectScreenNode, created on first request, as its config file.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vision.MovieDirector;

public class TextItem : SceneObjectScreen
{
    SceneObjectScreenNode node;

    UnityEngine.UI.Text __txtComponent;
    private UnityEngine.UI.Text txtComponent
    {
        get
        {
            // The Text is looked up on first access and forced to white at that moment only; later
            // color changes are kept.
            if (!__txtComponent)
            {
                __txtComponent = GetComponent<Text>();
                __txtComponent.color = Color.white;
                
            }
            return __txtComponent;
        }
    }
    #region Unity消息

    protected override void Start()
    {
        base.Start();
        // Reading txtComponent here triggers the lookup, so the text turns white at Start.
        print(txtComponent.name);
    }

    protected override void OnClick()
    {
        IsSelected = !IsSelected;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (VAEditor2D.Activated && IsSelected && !IsBlocked)
        {
            base.OnDrag(eventData);
        }
    }
    #endregion

    public void SetText(string txt){
        txtComponent.text = txt;
    }
    internal override VisionFile GetConfigFile()
    {
        // The same node is returned on every call.
        if (node == null) node = new SceneObjectScreenNode();
        return node;
    }
    public void EnableEdit(bool selectalltext = true)
    {
    }
}
