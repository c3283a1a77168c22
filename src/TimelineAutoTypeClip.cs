/*
 * Represents one clip view for TimelineAutoType, holding its ClipRange, label, icon and optional
 * properties provider. Properties-panel queries and events go to the provider when one is set and
 * fall back to the base class otherwise. Delete routes to the parent row, which removes the data
 * and pools this view, so SetParent must have been called first.
 */
using TalbevikCor;
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;

public class TimelineAutoTypeClip : TimelineEditorable_Clip
{
    [SerializeField] Image iconField;
    [SerializeField] Text txtField;

    public override ClipRange Clip { get { return Reference; } }
    public ClipRange Reference { get; private set; }
    IPropertiesProvider provider;

    TimelineAutoType parent;

    public override void Delete()
    {
        parent.Delete(this);
    }

    public override IProperty[] GetProperties()
    {
        if (provider != null)
        {
            // With no provider, the not-implemented call runs and null is returned.
            return provider.GetProperties();
        }
        TalbevikDebug.NotImplementedException();
        return null;
    }

    public override string PannelIdentity
    {
        get
        {
            if (provider != null)
            {
                return provider.PannelIdentity;
            }
            return base.PannelIdentity;
        }
    }

    public override void OnPropertiesPanelDeactive()
    {
        provider?.OnPropertiesPanelDeactive();
    }

    public override void OnPropertiesPanelActive()
    {
        provider?.OnPropertiesPanelActive();
    }

    public void SetItem(ClipRange clip)
    {
        Reference = clip;
        Refresh();
    }
    
    public void SetPropertiesProvider(IPropertiesProvider provider)
    {
        this.provider = provider;
    }

    public void SetIcon(Sprite sp)
    {
        iconField.sprite = sp;
        if (sp)
        {
            // Resizing only happens for a real sprite; a null sprite keeps the current size.
            iconField.SetNativeSize(); 
        }
    }

    public void SetText(string txt)
    {
        txtField.text = txt;
        // The GameObject is renamed to the label shortened by Ellipsis with a limit of 10.
        name = VisionHelper.Ellipsis(txt,10);
    }

    public void SetMainColor(Color style)
    {
        SetColor(style); 
    }

    public void Refresh()
    {
        // Re-applies the stored range, so layout follows scale or offset changes without new data.
        base.SetClip(Reference);
    }

    internal void SetParent(TimelineAutoType timeline)
    {
        this.parent = timeline;
    }
}
