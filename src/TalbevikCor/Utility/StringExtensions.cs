using System.Globalization;

namespace TalbevikCor.Utility
{
    /// <summary>
    /// 字符串的扩展方法.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// string.Format 的简写: "{0}/{1}".F(a, b).
        /// </summary>
        public static string F(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }
    }
}
