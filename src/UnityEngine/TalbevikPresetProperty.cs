/*
 * Data holder that pairs a wrapped value with two string fields, valueName and FullPath.
 */
namespace UnityEngine
{
    public class TalbevikPresetProperty
    {
        public string valueName;
        public TalbevikPresetPropertyValue value;

        public string FullPath;
    }
}
