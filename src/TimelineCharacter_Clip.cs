/*
 * Views for the clips on a character track. Each view holds one ClipRange, looks up its owning
 * TimelineCharacter on first use through GetComponentInParent and caches it, and passes deletion
 * to that parent. SetReference always stores the range. Only for a non-null range does it then
 * refresh the GUI and call the onSetReference hook. The generic subclass exposes the stored range
 * cast to T.
 */
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
using Vision;

public abstract class TimelineCharacter_Clip<T> : TimelineCharacter_Clip where T:ClipRange
{
    public T Reference => refernece as T;
}


public abstract class TimelineCharacter_Clip : TimelineEditorable_Clip
{
    TimelineCharacter _parentComponents;
    protected ClipRange refernece;
    protected TimelineCharacter parent
    {
        get
        {
            // Unity's overloaded bool check also treats a destroyed parent as missing, so the
            // lookup runs again after the parent is destroyed.
            if (!_parentComponents)
            {
                _parentComponents = GetComponentInParent<TimelineCharacter>();
            }
            return _parentComponents;
        }
    }
    public override ClipRange Clip => refernece;

    public override IProperty[] GetProperties()
    {
        return new IProperty[] { new GaldaNix_ClipRange(Clip) };
    }

    public override void Delete()
    {
        parent.Delete( this);
    }

    public override void Prepare()
    {
        base.Prepare();
        Interactable = true;
    }

    internal virtual void SetReference(ClipRange clip)
    {
        refernece = clip;
        if (clip == null)
            return;
        UpdateGUI();
        onSetReference();
    }

    protected virtual void onSetReference()
    {

    }

    internal virtual void UpdateGUI()
    {
        SetClip(Clip);
    }
}
