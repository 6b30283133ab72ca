using System;
using System.Collections.Generic;
using Ranorex.Core.License;

namespace Ranorex.Tools.LicenseService
{
    /// <summary>
    /// Describes a <see cref="CompoundComparer{T}"/> using methods for comparing <see cref="LicenseInfo"/> objects.
    /// </summary>
    internal sealed class LicenseInfoComparer<T> : CompoundComparer<T> where T : ILicenseInfo
    {
        /// <summary>
        /// These comparisons will be applied during a <see cref="Compare"/> call.
        /// </summary>
        /// <param name="featuresComparisonSortKey">The sort key for the <see cref="CompareFeatures"/> method.</param>
        /// <param name="productComparisonSortKey">The sort key for the <see cref="CompareProduct"/> method.</param>
        /// <param name="epochComparisonSortKey">The sort key for the <see cref="CompareEpoch"/> method.</param>
        public LicenseInfoComparer(int featuresComparisonSortKey, int productComparisonSortKey, int epochComparisonSortKey)
        {
            // Unique keys give a single fixed order of the comparisons; two equal keys would leave
            // their relative order undefined after sorting.
            if (featuresComparisonSortKey == productComparisonSortKey ||
                featuresComparisonSortKey == epochComparisonSortKey ||
                productComparisonSortKey == epochComparisonSortKey)
            {
                throw new ArgumentException("All sort keys must be unique.");
            }

            // Each comparison is tagged with its sort key, and sorting ascending puts the lowest
            // key first. With the defaults 10, 20 and 30 the order is features, then product, then
            // epoch.
            var sortedComparisons = new List<SortedComparison<T>>
            {
                new SortedComparison<T>(featuresComparisonSortKey, CompareFeatures),
                new SortedComparison<T>(productComparisonSortKey, CompareProduct),
                new SortedComparison<T>(epochComparisonSortKey, CompareEpoch)
            };

            sortedComparisons.Sort();
            // The comparisons are added in ascending key order.
            sortedComparisons.ForEach(c => Comparisons.Add(c.Comparison));
        }

        /// <summary>
        /// Compares the features of the product configuration of two <see cref="LicenseInfo"/> objects.
        /// </summary>
        /// <param name="x">The first <see cref="LicenseInfo"/> object.</param>
        /// <param name="y">The second <see cref="LicenseInfo"/> object.</param>
        /// <returns>A signed integer that indicates the relative values of x and y, as shown in the following table.
        /// <list type="table">
        /// <listheader>
        /// <term>Value</term>
        /// <description>Meaning</description>
        /// </listheader>
        /// <item>
        /// <term>Less than zero</term>
        /// <description>
        /// <paramref name="x"/> is less than <paramref name="y"/>.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Zero</term>
        /// <description>
        /// <paramref name="x"/> equals <paramref name="y"/>.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Greater than zero</term>
        /// <description>
        /// <paramref name="x"/> is greater than <paramref name="y"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </returns>
        private static int CompareFeatures(T x, T y)
        {
            // Ordering of feature sets is decided by LicenseHelper.CompareFeatures.
            return Ranorex.Core.License.LicenseHelper.CompareFeatures(x.Features, y.Features);
        }

        /// <summary>
        /// Compares the product of two <see cref="LicenseInfo"/> objects.
        /// </summary>
        /// <param name="x">The first <see cref="LicenseInfo"/> object.</param>
        /// <param name="y">The second <see cref="LicenseInfo"/> object.</param>
        /// <returns>A signed integer that indicates the relative values of x and y, as shown in the following table.
        /// <list type="table">
        /// <listheader>
        /// <term>Value</term>
        /// <description>Meaning</description>
        /// </listheader>
        /// <item>
        /// <term>Less than zero</term>
        /// <description>
        /// <paramref name="x"/> is less than <paramref name="y"/>.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Zero</term>
        /// <description>
        /// <paramref name="x"/> equals <paramref name="y"/>.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Greater than zero</term>
        /// <description>
        /// <paramref name="x"/> is greater than <paramref name="y"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </returns>
        private static int CompareProduct(T x, T y)
        {
            // Ordering of products is decided by LicenseHelper.CompareProduct on the short names.
            return Ranorex.Core.License.LicenseHelper.CompareProduct(x.ProductShort, y.ProductShort);
        }

        /// <summary>
        /// Compares the epoch of two <see cref="LicenseInfo"/> objects.
        /// </summary>
        /// <param name="x">The first <see cref="LicenseInfo"/> object.</param>
        /// <param name="y">The second <see cref="LicenseInfo"/> object.</param>
        /// <returns>A signed integer that indicates the relative values of x and y, as shown in the following table.
        /// <list type="table">
        /// <listheader>
        /// <term>Value</term>
        /// <description>Meaning</description>
        /// </listheader>
        /// <item>
        /// <term>Less than zero</term>
        /// <description>
        /// <paramref name="x"/> is less than <paramref name="y"/>.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Zero</term>
        /// <description>
        /// <paramref name="x"/> equals <paramref name="y"/>.
        /// </description>
        /// </item>
        /// <item>
        /// <term>Greater than zero</term>
        /// <description>
        /// <paramref name="x"/> is greater than <paramref name="y"/>.
        /// </description>
        /// </item>
        /// </list>
        /// </returns>
        private static int CompareEpoch(T x, T y)
        {
            // Plain numeric ordering, so a lower epoch sorts first.
            return x.Epoch.CompareTo(y.Epoch);
        }

        /// <summary>
        /// Represents a generic <see cref="IComparable"/> object that is arranged through its index.
        /// Used to sort the different Comparisons in the default order C0, C1.
        /// </summary>
        /// <typeparam name="S">The type of object this object can be compared to.</typeparam>
        private class SortedComparison<S> : IComparable<SortedComparison<S>>
        {
            /// <summary>
            /// SortedComparison constructor.
            /// </summary>
            /// <param name="index">The index when sorting.</param>
            /// <param name="comparison">The comparison delegate.</param>
            public SortedComparison(int index, Comparison<S> comparison)
            {
                Index = index;
                Comparison = comparison;
            }

            /// <summary>
            /// Gets the index of this comparison when sorting.
            /// </summary>
            public int Index { get; private set; }

            /// <summary>
            /// Gets the referenced comparison delegate.
            /// </summary>
            public Comparison<S> Comparison { get; private set; }

            /// <summary>
            /// Compares this <see cref="SortedComparison{S}"/> to another <see cref="SortedComparison{S}"/>.
            /// </summary>
            /// <param name="other">The <see cref="SortedComparison{S}"/> to compare with.</param>
            /// <returns>A signed integer that indicates the relative values of x and y, as shown in the following table.
            /// <list type="table">
            /// <listheader>
            /// <term>Value</term>
            /// <description>Meaning</description>
            /// </listheader>
            /// <item>
            /// <term>Less than zero</term>
            /// <description>
            /// This object is less than <paramref name="other"/>.
            /// </description>
            /// </item>
            /// <item>
            /// <term>Zero</term>
            /// <description>
            /// This is the same as <paramref name="other"/>.
            /// </description>
            /// </item>
            /// <item>
            /// <term>Greater than zero</term>
            /// <description>
            /// This object is greater than <paramref name="other"/>.
            /// </description>
            /// </item>
            /// </list>
            /// </returns>
            public int CompareTo(SortedComparison<S> other)
            {
                // Orders ascending by Index; equal indexes count as the same position, which the
                // outer constructor rules out.
                return Index.CompareTo(other.Index);
            }
        }
    }
}
