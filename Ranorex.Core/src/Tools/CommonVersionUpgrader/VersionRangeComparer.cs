using System;
using System.Collections.Generic;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// Orders ranges by position; only partial, as a range lying strictly inside another has no
    /// defined order and throws.
    /// </summary>
    internal sealed class VersionRangeProductOrderComparer : IComparer<VersionRange>
    {
        public int Compare(VersionRange x, VersionRange y)
        {
            if (x.Equals(y))
                return 0;


            // Handle special cases first
            if (x.From.IsMin || (x.From < y.From && x.To <= y.To))
                // x starts before y and ends before (or equals) y
                return -1;

            // From is never Max for a valid range, so in practice only the bound comparison
            // decides here.
            if (x.From.IsMax || (x.From > y.From && x.To >= y.To))
                // x starts after y and ends after (or equal) y
                return 1;

            // Handle non obvious cases:
            throw new ArgumentOutOfRangeException($"{nameof(VersionRangeProductOrderComparer)} does not define a comparison relation for a range that is completely within another range.");
        }
    }

    internal static class VersionRangeExtensions
    {
        /// <summary>
        /// With half-open ranges, touching ranges such as [2,3) and [3,6) do not overlap.
        /// </summary>
        public static bool IsOverlapping(this VersionRange rangeOne, VersionRange rangeTwo)
        {
            if (rangeOne == null)
                throw new ArgumentNullException(nameof(rangeOne));
            if (rangeTwo == null)
                throw new ArgumentNullException(nameof(rangeTwo));
            // Ties on From pick rangeOne as the lower range; equal starts always overlap since
            // each range is non-empty.
            var less = rangeOne.From <= rangeTwo.From ? rangeOne : rangeTwo;
            var greater = less == rangeOne ? rangeTwo : rangeOne;
            return greater.From < less.To;
        }
    }
}
