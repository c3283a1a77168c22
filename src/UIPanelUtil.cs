/*
 * Base item for pooled panel lists: Prepare and Recycle only show or hide the GameObject, and
 * SetItem stores the bound object before calling the OnItemWasSet hook that subclasses override.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DataStruct : UIPanelDataStruct<DataStructClip> {
}

public class DataStructClip : MonoBehaviour ,IRecyclable {
    protected object activeObject;

    #region management
    public virtual void Prepare() => gameObject.SetActive(true);

    public virtual void Recycle() => gameObject.SetActive(false);
    #endregion

    #region setControl

    public void SetItem(object obj) {
        activeObject = obj;
        OnItemWasSet();
    }

    protected virtual void OnItemWasSet() { }

    #endregion
}
