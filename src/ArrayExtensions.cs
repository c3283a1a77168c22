public static class ArrayExtensions
{
    /// <summary>
    /// 数组为 null 或没有元素.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this T[] array)
    {
        return array == null || array.Length == 0;
    }
}
