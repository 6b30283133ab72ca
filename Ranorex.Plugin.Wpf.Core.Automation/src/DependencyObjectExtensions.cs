/*
 * Forwards calls on a dependency object to static helpers: the two ancestor queries go to
 * WpfTwoColorStrauch and the three index setters go to DepoHelper, each passing the object and the
 * value through unchanged. The class holds no state, so the order of calls does not matter here.
 */
using System.Collections.Generic;
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Classical;

namespace Ranorex.Plugin.Wpf.Core
{
    /// <summary>
    /// The extension forms in which the tree and index helpers are called on dependency objects.
    /// </summary>
    internal static class DependencyObjectExtensions
    {
        public static IEnumerable<DependencyObject> GetAncestors(this DependencyObject depo) => WpfTwoColorStrauch.GetAncestors(depo);

        public static IEnumerable<DependencyObject> GetVisualAncestors(this DependencyObject depo) => WpfTwoColorStrauch.GetVisualAncestors(depo);

        /// <summary>
        /// Row, column and item index each have their own setter on DepoHelper.
        /// </summary>
        public static void SetRowIndex(this DependencyObject depo, int value) => DepoHelper.SetRowIndex(depo, value);

        public static void SetColumnIndex(this DependencyObject depo, int value) => DepoHelper.SetColumnIndex(depo, value);

        public static void SetItemIndex(this DependencyObject depo, int value) => DepoHelper.SetItemIndex(depo, value);
    }
}
