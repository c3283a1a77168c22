// Stand-in for UnityWeld.Binding's [Binding] (the UnityWeld data-binding asset): marks a view model,
// property or method that views may bind to.
using System;

namespace UnityWeld.Binding
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method)]
    public class BindingAttribute : Attribute
    {
    }
}
