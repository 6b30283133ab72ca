/*
 * Copies a WPF Rect's position and size, unchanged, into an RxRect.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Extensions
{
    internal static class RectExtensions
    {
        public static RxRect ToRect( this Rect rect )
        {
            return new RxRect( rect.X, rect.Y, rect.Width, rect.Height );
        }
    }
}
