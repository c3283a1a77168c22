// Stand-in for LitJson (the Unity fork the project was written with): [LitJson.Ignore] on a field or
// property leaves it out of JsonMapper's writing and reading.
using System;

namespace LitJson
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }
}
