// Stand-in for ZenFulcrum.EmbeddedBrowser's JSONNode: a value passed between C# and a page's script.
// Only the string form is made by the callers; AsJSON gives its JSON text.
using System.Text;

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
            get
            {
                if (value == null) return "null";
                var sb = new StringBuilder("\"");
                foreach (var c in value)
                {
                    switch (c)
                    {
                        case '"': sb.Append("\\\""); break;
                        case '\\': sb.Append("\\\\"); break;
                        case '\n': sb.Append("\\n"); break;
                        case '\r': sb.Append("\\r"); break;
                        case '\t': sb.Append("\\t"); break;
                        default:
                            if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                            else sb.Append(c);
                            break;
                    }
                }
                return sb.Append('"').ToString();
            }
        }
    }
}
