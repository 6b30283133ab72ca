using System;

namespace Ranorex.Libs
{
    /// <summary>
    /// Comparisons of floating point values.
    /// </summary>
    public static class MathEx
    {
        /// <summary>
        /// Whether <paramref name="a"/> and <paramref name="b"/> differ by less than <paramref name="epsilon"/>.
        /// </summary>
        public static bool PseudoEquals(double a, double b, double epsilon)
        {
            return Math.Abs(a - b) < epsilon;
        }
    }
}
