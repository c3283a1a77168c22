// Stand-in for ZenFulcrum.EmbeddedBrowser's Browser, an embedded web browser. Plain: it keeps the URL, its
// size, the new-window handler and the functions registered for scripts, and fetches, renders and runs
// nothing. A navigation ends at once with no page, so no script ever calls a registered function (and
// nobody is ever signed in through it).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class Browser : MonoBehaviour
    {
        public enum NewWindowAction
        {
            Ignore,
            Redirect,
            NewBrowser,
            NewWindow,
        }

        private readonly Dictionary<string, JSCallback> registeredFunctions = new Dictionary<string, JSCallback>();
        private readonly List<Action> whenLoaded = new List<Action>();
        private string url = "";
        private bool loaded;
        private int width = 512, height = 512;
        private NewWindowAction newWindowAction = NewWindowAction.Redirect;
        private INewWindowHandler newWindowHandler;

        /// <summary>Raised when the URL or the loading state changes.</summary>
        public event Action onNavStateChange;

        /// <summary>Raised when a page fails to load; with nothing fetched, it never is.</summary>
        public event Action<JSONNode> onFetchError;

        public string Url
        {
            get { return url; }
            set { LoadURL(value, false); }
        }

        /// <summary>True from a navigation's start to its end; a navigation here ends at once.</summary>
        public bool IsLoadingRaw => !loaded && !string.IsNullOrEmpty(url);

        public void LoadURL(string url, bool force)
        {
            if (!force && url == this.url && loaded) return;
            this.url = url ?? "";
            loaded = true;
            onNavStateChange?.Invoke();
            var pending = whenLoaded.ToArray();
            whenLoaded.Clear();
            foreach (var action in pending) action();
        }

        public void Stop()
        {
            loaded = true;
        }

        /// <summary>Runs the callback once the page has loaded: at once if it has, else after the next navigation.</summary>
        public void WhenLoaded(Action callback)
        {
            if (loaded) callback();
            else whenLoaded.Add(callback);
        }

        public void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetNewWindowHandler(NewWindowAction action, INewWindowHandler newWindowHandler)
        {
            newWindowAction = action;
            this.newWindowHandler = newWindowHandler;
        }

        /// <summary>Registers a C# function under a script name (e.g. "window.foo"); a later one replaces it.</summary>
        public void RegisterFunction(string name, JSCallback callback)
        {
            registeredFunctions[name] = callback;
        }

        /// <summary>Calls a function of the page's script: there is no page and no script, so nothing is run.</summary>
        public void CallFunction(string name, params JSONNode[] arguments)
        {
        }
    }
}
