/*
 * A base class for handlers that turn a value of one exact type into a TalbevikPresetProperty;
 * ClassPresetUtil finds and creates the concrete subclasses by reflection. The int handler wraps
 * the value and leaves the name and path unset.
 */
namespace UnityEngine 
{
    public abstract class TalbevikPresetPropertyHandler<T>
        :ITalbevikPresetPropertyHandler
    {
        public System.Type typeHandled { get; } = typeof(T);

        protected abstract TalbevikPresetProperty createProperty(T obj);
        public TalbevikPresetProperty CreateProperty(object input)
        {
            // The cast throws InvalidCastException when input is not a T.
            return createProperty((T)input);
        }
    }

    public class TalbevikPresetPropertyHandler_int : TalbevikPresetPropertyHandler<int>
    {

        protected override TalbevikPresetProperty createProperty(int obj)
        {
            return new TalbevikPresetProperty() { value = new TalbevikPresetPropertyValue_int (obj) };
        }
    }
}
