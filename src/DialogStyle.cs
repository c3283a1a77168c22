/*
 * Base colour contract for dialog bubbles: every member calls
 * TalbevikDebug.NotImplementedException, and the getters fall back to grey background and white
 * text.
 */
using UnityEngine;

public class DialogStyle :MonoBehaviour {
    internal virtual void SetBackgroundColor(Color obj) {
        TalbevikDebug.NotImplementedException();
    }

    internal virtual Color GetBackgroundColor()
    {
        TalbevikDebug.NotImplementedException();
        return Color.grey;
    }

    internal virtual void SetTextColor(Color obj) {
        TalbevikDebug.NotImplementedException();
    }

    internal virtual Color GetTextColor() {
        TalbevikDebug.NotImplementedException();
        return Color.white;
    }
}
