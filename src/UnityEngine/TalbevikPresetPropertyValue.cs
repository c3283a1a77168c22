/*
 * Wraps a preset value as an object; the int subclass stores a boxed int.
 */
namespace UnityEngine
{
    public class TalbevikPresetPropertyValue
    {
        public object value;
    }
    public class TalbevikPresetPropertyValue_int : TalbevikPresetPropertyValue
    {
        public TalbevikPresetPropertyValue_int(int val)
        {
            this.value = val;
        }
    }
}
