/*
 * Scales toFit's aspect ratio into master's bounds and centres the result, using only
 * integer-truncated sizes.
 */
using System;
using System.Drawing;

namespace Ranorex.Controls.Utils
{
    class Measure
    {
        /// <summary>
        /// returns a rectangle with same height/weight ratio as toFit, centered in master, so that it fits into master
        /// </summary>
        public static Rectangle FitRectangle(Rectangle master, Rectangle toFit)
        {
            var ratioToFit = (double)toFit.Width/(double)toFit.Height;

            var rx = (double)master.Width / (double)toFit.Width;
            var ry = (double)master.Height / (double)toFit.Height;
            var f = (double)Math.Min(master.Width, master.Height);
            var b = (double)Math.Min(master.Width, master.Height);

            // Both sides start as master's shorter side, and then one of them is scaled by the
            // ratio. Master 200x100 and toFit 40x20 give rx = ry = 5, so the else branch sets the
            // height to (int)(100*0.5) = 50. The result is 100x50 at offset (50,25).
            if (rx > ry)
            { 
              f = (int)(f * ratioToFit);
            }
            else
            {
              b = (int)(b * (1 / ratioToFit));
            }

            var x = (int)(master.Width - f) / 2;
            var y = (int)(master.Height - b) / 2;

            return new Rectangle(
                master.Left + x,
                master.Top + y,
                (int)f,
                (int)b);
        }
    }
}
