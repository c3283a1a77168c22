/*
 * Base dialog bubble bound to a CharacterDialogContent: contentid reads that content's ObjectID,
 * and SetSprite and SetText are empty hooks for subclasses.
 */
using UnityEngine;

public class CharacterDialog : RectMonoBehaviour {
    public DialogStyle Style;
    public CharacterDialogContent sourceContent;
    public int contentid
    {
        get { return sourceContent.ObjectID; }
    }

    public virtual void SetSprite(Sprite sprite) { }
    public virtual void SetText(string val) { }

    public override bool Equals(object other)
    {
        return base.Equals(other);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
