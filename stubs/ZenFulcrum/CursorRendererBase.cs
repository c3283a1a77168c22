// Stand-in for ZenFulcrum.EmbeddedBrowser's CursorRendererBase: a component told when the browser's
// cursor shape changes (CursorChange), reading it from BrowserCursor.
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public abstract class CursorRendererBase : MonoBehaviour
    {
        private BrowserCursor browserCursor;

        public BrowserCursor BrowserCursor
        {
            get { return browserCursor; }
            set
            {
                if (browserCursor != null) browserCursor.cursorChange -= CursorChange;
                browserCursor = value;
                if (browserCursor != null) browserCursor.cursorChange += CursorChange;
            }
        }

        protected abstract void CursorChange();
    }
}
