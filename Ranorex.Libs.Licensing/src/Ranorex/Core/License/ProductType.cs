namespace Ranorex.Core.License
{
    /// <summary>
    /// Enumerates all possible product types that a license can denote.
    /// </summary>
    public static class ProductType
    {
        /// <summary>
        /// Denotes the type of 'r'untime.
        /// </summary>
        public const char Runtime = 'r';

        /// <summary>
        /// Denotes the professional type.
        /// </summary>
        public const char Professional = 'd';

        /// <summary>
        /// Denotes the enterprise type.
        /// </summary>
        public const char Enterprise = 'x';

        /// <summary>
        /// Denotes the type of 'e'valuation.
        /// </summary>
        public const char Evaluation = 'e';

        /// <summary>
        /// Compares a ProductType to another one after normalization (toupper)
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns>true if both are equal.</returns>
        public static bool Compare(char c1, char c2)
        {
            return char.ToUpperInvariant(c1) == char.ToUpperInvariant(c2);
        }
    }
}
