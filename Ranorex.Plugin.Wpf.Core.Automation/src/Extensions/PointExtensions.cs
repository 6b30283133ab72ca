/*
 * Copies an RxPoint's X and Y into a WPF Point.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Extensions
{
    internal static class PointExtensions
    {
        public static Point ToPoint( this RxPoint point )
        {
            return new Point( point.X, point.Y );
        }
    }
}
