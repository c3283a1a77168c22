/*
 * A list of TalbevikPresetProperty entries that ClassPresetUtil fills while collecting an object's
 * values.
 */
namespace UnityEngine 
{
    using System.Collections.Generic;
    public class ClassPreset: List<TalbevikPresetProperty>
    {

        internal void AddProperty(TalbevikPresetProperty value)
        {
            this.Add(value);
        }
    }
}
