using System;
using System.Drawing;

namespace Ranorex.Core.Touch
{
    /// <summary>
    /// Geometry helpers for touch gestures.
    /// </summary>
    internal static class TransformUtil
    {
        /// <summary>Converts degrees to radians.</summary>
        public static double ToRad(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        /// <summary>
        /// The points of a straight move of <paramref name="distance"/> pixels from <paramref name="origin"/> in
        /// direction <paramref name="angleRad"/> (0 = right, PI/2 = down), in <paramref name="steps"/> equal
        /// parts; the first point is the origin, the last the end point.
        /// </summary>
        public static Point[] GetPoints(Point origin, double angleRad, int distance, int steps)
        {
            if (steps < 1)
                steps = 1;
            var points = new Point[steps + 1];
            var dx = Math.Cos(angleRad) * distance;
            var dy = Math.Sin(angleRad) * distance;
            for (int i = 0; i <= steps; i++)
            {
                var f = (double)i / steps;
                points[i] = new Point(origin.X + (int)Math.Round(dx * f), origin.Y + (int)Math.Round(dy * f));
            }
            return points;
        }
    }
}
