using System;

namespace Ranorex.Common.Math
{
    /// <summary>
    /// Compilation of mathematical operations that are not available <br/>
    /// in System.Math.
    /// </summary>
    public static class MathEx
    {
        /// <summary>
        /// Calculates an interpolated value using a line defined by two points. <br/>
        /// E.g. if p1=(2, 20) and p2=(10, 100) the line will be: y=10x
        /// </summary>
        /// <param name="x">x value for which y value should be interpolated, usually x1 &lt;= x &lt;= x2 </param>
        /// <param name="x1">interpolation start at x1</param>
        /// <param name="x2">interpolation stop at x2</param>
        /// <param name="y1">y value in interpolation start</param>
        /// <param name="y2">y value in interpolation stop</param>
        /// <returns>y value according to x position</returns>
        public static double Interpolate(double x, double x1, double x2, double y1, double y2)
        {
            // Worked example: x=6, (x1,y1)=(2,20), (x2,y2)=(10,100) gives 20 + 80*4/8 = 60. Values
            // outside x1..x2 extrapolate along the same line.
            var x_Delta = x2 - x1;
            var y_Delta = y2 - y1;

            var tmp = x - x1;
            var tmp1 = y_Delta*tmp;

            // When x1 equals x2 this divides by zero, giving infinity or NaN rather than throwing.
            var tmp2 = tmp1/x_Delta;
            var result = y1 + tmp2;
            return result;
        }
        
        /// <summary>
        /// Returns the bound instance itself when x is out of range; equal bounds always return
        /// min.
        /// </summary>
        public static T Clamp<T>(T x, T min, T max) where T : IComparable<T> 
        {
            if (min.CompareTo(max) > 0)
                throw new ArgumentException(string.Format(Localization.MinGreaterThanMax2A, min, max));

            if (x.CompareTo(min) < 0)
                return min;

            if (x.CompareTo(max) > 0)
                return max;

            return x;
        }
    }
}
