using UnityEngine;

public abstract class w2sScreenObjectUGUI : RectMonoBehaviour, Iw2sScreenObject {
    public Iw2sWorldObject Reference { get; set; }

    public string type { get; set; }

    public virtual bool SameReference(Iw2sWorldObject source) {
        TalbevikDebug.NotImplementedException();
        return false;
    }

    /// <summary>
    /// Unity does not call this per frame, because it takes a parameter; subclasses must override
    /// it and the other TalbevikDebug stubs.
    /// </summary>
    public virtual void Update(Iw2sWorldObject source) {
        TalbevikDebug.NotImplementedException();
    }

    public abstract bool markAsClear();
    public abstract bool markAsDirty();

    public virtual void UpdateDirt() {
        TalbevikDebug.NotImplementedException();
    }

    public virtual void Enable() {
        gameObject.SetActive(true);
    }

    public virtual void Disable() {
        gameObject.SetActive(false);
    }
}
