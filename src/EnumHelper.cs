/*
 * Is wraps Enum.HasFlag: true when every bit of input is also set on obj.
 */
using System;

public static class EnumHelper {
    public static bool Is<TEnum>(this TEnum obj,TEnum input) 
        where TEnum : Enum
        => obj.HasFlag(input);
}
