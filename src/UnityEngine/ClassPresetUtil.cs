/*
 * Builds a ClassPreset from an object. The constructor finds the concrete types that implement
 * ITalbevikPresetPropertyHandler in that interface's assembly and creates one instance of each.
 * Collect uses the handler whose typeHandled equals T exactly and adds the property it creates.
 * For any other reference type it finds the public fields and properties marked with PresetValue
 * and passes each one to a per-member overload. A value type with no handler throws.
 */
namespace UnityEngine
{
    using TalbevikCor;
    using Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class ClassPresetUtil : IDisposable
    {
        List<ITalbevikPresetPropertyHandler> handles = new List<ITalbevikPresetPropertyHandler>();
        public ClassPresetUtil()
        {
            var tint = typeof(ITalbevikPresetPropertyHandler);
            // Scans only the assembly that declares ITalbevikPresetPropertyHandler. The open generic
            // base is abstract and is excluded.
            var ls = ArrayHelper.GetArrayWhere(Assembly
                .GetAssembly(tint).GetTypes()
                .Where(t => tint.IsAssignableFrom(t))
                .ToArray(),
                t => !t.IsAbstract && !t.IsInterface);
            
            foreach (var type in ls)
            {
                registerHandler(type);
            }
        }


        private void registerHandler(Type type)
        {
            // Needs a public parameterless constructor; if any handler type lacks one,
            // CreateInstance throws and the whole ClassPresetUtil constructor fails.
            var obj = Activator.CreateInstance(type);
            handles.Add(obj as ITalbevikPresetPropertyHandler);
        }

        /// <summary>
        /// Returns a new preset each time; it stays empty for a reference type that has no handler
        /// and no marked members.
        /// </summary>
        public ClassPreset CreatePreset<T>(T value)
        {
            ClassPreset preset = new ClassPreset();

            Collect(value, preset);

            return preset;
        }

        public void Dispose()
        {
        }

        private void Collect<T>(T obj, ClassPreset preset)
        {
            // Uses the compile-time T rather than obj.GetType(), so a derived object passed as its
            // base type is matched as the base type.
            Type t = typeof(T);

            // Needs exact type equality, so a handler for a base type never matches a derived T;
            // when two handlers share a type, the first one in handles is used.
            ITalbevikPresetPropertyHandler handler = handles.FirstOrDefault(h => h.typeHandled == t);

            if (handler != null)
            {
                TalbevikPresetProperty property = handler.CreateProperty(obj);
                preset.AddProperty(property);
            }
            else if (t.IsValueType == false)
            {
                //如果是类,以反射形式查找该类中的可设置属性
                //主要为[PresetValue]

                Type attr = typeof(PresetValueAttribute);

                // GetFields with no flags returns only public fields, both instance and static.
                var fields = from field in t.GetFields()
                             where field.GetCustomAttributes(attr).Count() > 0
                             select field;

                foreach (FieldInfo field in fields)
                {
                    Collect(obj, field, preset);
                }

                var properitys = from field in t.GetProperties()
                                 where field.GetCustomAttributes(attr).Count() > 0
                                 select field;

                foreach (var property in properitys)
                {
                    Collect(obj, property, preset);
                }
            }
            else
            {
                // Reached by any value type with no registered handler.
                throw new Exception("Cannot handle this type :" + t);
            }
        }

        private void Collect<T>(T obj, PropertyInfo property, ClassPreset preset)
        {
        }

        private void Collect<T>(T obj, FieldInfo field, ClassPreset preset)
        {
            TalbevikDebug.NotImplementedException();
        }
    }
}
