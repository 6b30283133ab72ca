/*
 * Lazily enumerates one row or one column of a rectangular array. An out-of-range index throws
 * only during enumeration. CapabilitiesMatrix uses the column slice to scan its first column.
 */
using System.Collections.Generic;

namespace Ranorex.Tools.Util;

internal static class TwoDimensionalArrayExtensions
{
    public static IEnumerable<T> SliceRow<T>(this T[,] array,
                                             int rowIndex)
    {
        for (int columnIndex = 0; columnIndex < array.GetLength(1); columnIndex++)
        {
            yield return array[rowIndex, columnIndex];
        }
    }

    public static IEnumerable<T> SliceColumn<T>(this T[,] array,
                                                int columnIndex)
    {
        for (int rowIndex = 0; rowIndex < array.GetLength(0); rowIndex++)
        {
            yield return array[rowIndex, columnIndex];
        }
    }
}
