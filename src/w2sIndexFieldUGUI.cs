/*
 * Base screen object that records the world object it mirrors and reports the clear and dirty
 * flags that subclasses set. UpdateDirt moves it to the source's screen position, and
 * SameReference compares sources by reference.
 */
using UnityEngine;

public class w2sIndexFieldUGUI : w2sScreenObjectUGUI {
    protected bool m_MarkAsClear = false;
    protected bool m_IsDirty = false;
    public Iw2sWorldObject source { get; private set; }

    public override bool markAsClear() {
        return m_MarkAsClear;
    }

    public override bool markAsDirty() {
        return m_IsDirty;
    }

    protected virtual void Update() {

    }

    public override void Update(Iw2sWorldObject source) {
        this.source = source;
    }

    public override void UpdateDirt() {
        Rect.anchoredPosition = source.GetScreenRelativePosition();
        print(Rect.anchoredPosition + " updated.");
    }

    public override bool SameReference(Iw2sWorldObject source) {
        return this.source == source;
    }

}
