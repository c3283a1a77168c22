// Stand-in for UnityWeld.Binding's [Binding] (a data-binding asset): marks a view model,
// property or method that views may bind to.
using System;

namespace UnityWeld.Binding
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method)]
    public class BindingAttribute : Attribute
    {
    }
}
