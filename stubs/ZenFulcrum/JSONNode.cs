// Stand-in for ZenFulcrum.EmbeddedBrowser's JSONNode: a value passed between C# and a page's script.
// Only the string form is made by the callers; AsJSON gives its JSON text.
using Newtonsoft.Json;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class JSONNode
    {
        private readonly string value;

        public JSONNode(string value)
        {
            this.value = value;
        }

        /// <summary>The node as JSON text: a quoted, escaped string, or null.</summary>
        public string AsJSON
        {
            get { return value == null ? "null" : JsonConvert.ToString(value); }
        }
    }
}
