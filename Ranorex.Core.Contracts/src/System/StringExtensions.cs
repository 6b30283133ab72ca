namespace System
{
    /// <summary>
    /// Stands in for string members that .NET Framework lacks; where the runtime has the member,
    /// the instance member is used instead.
    /// </summary>
    internal static class StringExtensions
    {
        public static bool Contains(this string s, string value, StringComparison comparisonType)
        {
            return s.IndexOf(value, comparisonType) >= 0;
        }
    }
}
