/*
 * Marks the fields and properties that ClassPresetUtil collects into a preset.
 */
namespace UnityEngine 
{
    using System;

    [AttributeUsage(AttributeTargets.Field|AttributeTargets.Property)]
    public class PresetValueAttribute : Attribute
    {
        public PresetValueAttribute()
        {

        }
    }
}
