namespace Ranorex.Common.Extensions
{
    /// <summary>
    /// Extension methods for type <see cref="char"/>.
    /// </summary>
    public static class CharExtensions {
        /// <summary>
        /// Determines whether the character is in a range.
        /// </summary>
        /// <param name="c">The character.</param>
        /// <param name="min">The lower range boundary (inclusive).</param>
        /// <param name="max">The higher range boundary (inclusive).</param>
        /// <returns>Whether the character is in the given range.</returns>
        public static bool IsInRange(this char c, char min, char max) {
            // Both bounds are inclusive, so 'm' is in 'a'..'z'. If min is greater than max, the
            // result is false for every character.
            return min <= c && c <= max;
        }
    }
}
