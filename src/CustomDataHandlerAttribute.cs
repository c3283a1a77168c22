/*
 * Class-only attribute carrying a target Type in a public field.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class CustomDataHandlerAttribute : Attribute
{
    public Type targetType;
}
