// Stand-in for LitJson's JsonWriter: writes JSON text, handed on to Newtonsoft.Json's JsonTextWriter.
// A custom exporter writes its value through Write.
using System.Globalization;
using System.IO;

namespace LitJson
{
    public class JsonWriter
    {
        private readonly StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
        internal readonly Newtonsoft.Json.JsonTextWriter Inner;

        internal JsonWriter(bool pretty)
        {
            Inner = new Newtonsoft.Json.JsonTextWriter(text)
            {
                Formatting = pretty ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None,
                Indentation = 4,
            };
        }

        public void Write(string str)
        {
            Inner.WriteValue(str);
        }

        public override string ToString()
        {
            Inner.Flush();
            return text.ToString();
        }
    }
}
