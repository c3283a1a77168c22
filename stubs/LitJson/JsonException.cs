// Stand-in for LitJson's JsonException: JSON that can't be read into the asked type.
using System;

namespace LitJson
{
    public class JsonException : Exception
    {
        public JsonException(string message) : base(message)
        {
        }

        public JsonException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
