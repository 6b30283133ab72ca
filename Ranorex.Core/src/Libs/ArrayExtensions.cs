using System;

namespace Ranorex.Libs
{
    /// <summary>
    /// Helpers for two-dimensional arrays.
    /// </summary>
    internal static class ArrayExtensions
    {
        /// <summary>
        /// Copies the part [<paramref name="x0"/>, <paramref name="x1"/>) x [<paramref name="y0"/>, <paramref name="y1"/>)
        /// of the array (first index x, second index y); the bounds are clipped to the array.
        /// </summary>
        public static T[,] Slice<T>(this T[,] array, int x0, int x1, int y0, int y1)
        {
            if (array == null) throw new ArgumentNullException("array");
            x0 = Math.Max(0, x0);
            y0 = Math.Max(0, y0);
            x1 = Math.Min(array.GetLength(0), x1);
            y1 = Math.Min(array.GetLength(1), y1);
            var result = new T[Math.Max(0, x1 - x0), Math.Max(0, y1 - y0)];
            for (int x = x0; x < x1; x++)
                for (int y = y0; y < y1; y++)
                    result[x - x0, y - y0] = array[x, y];
            return result;
        }
    }
}
