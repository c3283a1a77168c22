// Stand-in for ZenFulcrum.EmbeddedBrowser's BrowserCursor: the cursor shape a page asks for; setting a
// new shape raises cursorChange.
using System;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class BrowserCursor
    {
        private BrowserNative.CursorType cursorType = BrowserNative.CursorType.Pointer;

        public event Action cursorChange;

        public BrowserNative.CursorType CursorType
        {
            get { return cursorType; }
            set
            {
                if (cursorType == value) return;
                cursorType = value;
                cursorChange?.Invoke();
            }
        }
    }
}
