/*
 * Decides whether a WPF element gets the Container role by running a fixed sequence of tests and
 * returning RanorexRole.Container on the first match, or RanorexRole.Unknown when none matches.
 * The tests mix direct type checks against framework classes, suffix checks on the runtime type's
 * short name, and exact or suffix checks on the names in the sequence returned by
 * GetInheritanceHierarchy. The name checks let third-party control types be recognised without
 * referencing their assemblies. The class keeps no state, so the single shared Instance serves
 * every caller.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class ContainerTypeRule : IRoleTypeRule
    {
        /// <summary>
        /// Every branch returns the same role, so the order of tests changes only which one matches
        /// first, not the result. The argument must not be null: the is-tests are false for null,
        /// and the first GetType call would then throw.
        /// </summary>
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is Panel)
                return RanorexRole.Container;

            if (dependencyObject is WebBrowser)
                return RanorexRole.Container;

            if (dependencyObject is Viewport3D)
                return RanorexRole.Container;

            if (dependencyObject is GroupBox)
                return RanorexRole.Container;

            if (dependencyObject is GroupItem)
                return RanorexRole.Container;

            if (dependencyObject is ScrollViewer)
                return RanorexRole.Container;

            if (dependencyObject is Viewbox)
                return RanorexRole.Container;

            if (dependencyObject is Page)
                return RanorexRole.Container;

            if (dependencyObject is MediaElement)
                return RanorexRole.Container;

            if (dependencyObject is InkCanvas)
                return RanorexRole.Container;

            if (dependencyObject is InkPresenter)
                return RanorexRole.Container;

            if (dependencyObject is Frame)
                return RanorexRole.Container;

            if (dependencyObject is Expander)
                return RanorexRole.Container;

            if (dependencyObject is HeaderedContentControl)
                return RanorexRole.Container;

            // Matches any element that implements IScrollInfo, whatever its class, so custom
            // scrolling hosts also count as containers.
            if (dependencyObject is IScrollInfo)
                return RanorexRole.Container;

            // Name suffix tests look only at the runtime type's own short name and are
            // case-sensitive. A class named, for instance, ToolbarContainer matches here, while a
            // subclass with a different name does not.
            if (dependencyObject.GetType().Name.EndsWith("Container"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().Name.EndsWith("LayoutControl"))
                return RanorexRole.Container;

            // ContentControl is broad: Button, Label and Window derive from it, so this rule on
            // its own reports those as containers too.
            if (dependencyObject is ContentControl)
                return RanorexRole.Container;

            if (dependencyObject is ContentPresenter)
                return RanorexRole.Container;

            if (dependencyObject.GetType().Name.EndsWith("ContentPresenter"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().Name.EndsWith("ItemPresenter"))
                return RanorexRole.Container;

            // Hierarchy tests compare names, not types. A control from an unreferenced library
            // matches when any type in the returned sequence carries that name, e.g. a class
            // deriving from one named NavBarViewBase.
            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "NavBarViewBase"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().Name.EndsWith("Panel"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "LayerBase"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n.EndsWith("PresenterBase")))
                return RanorexRole.Container;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n.EndsWith("ContentBase")))
                return RanorexRole.Container;

            if (dependencyObject.GetType().Name.EndsWith("Presenter"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "WindowsFormsHost"))
                return RanorexRole.Container;

            // Only the first TemplatePartAttribute found, inherited ones included, is examined.
            // Its Type must be exactly Canvas, so a part typed as a Canvas subclass does not
            // match.
            if (dependencyObject.GetType().GetCustomAttributes(typeof(TemplatePartAttribute), true).FirstOrDefault() is TemplatePartAttribute tpa && tpa.Type == typeof(Canvas))
                return RanorexRole.Container;

            if (dependencyObject.GetType().Name.EndsWith("Viewport3D"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "SeriesViewer"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n.EndsWith("DetailPane")))
                return RanorexRole.Container;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "CartesianSeries3D"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "TimeIntervalControlBase"))
                return RanorexRole.Container;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "WebControl"))
                return RanorexRole.Container;

            return RanorexRole.Unknown;

        }

        public static readonly IRoleTypeRule Instance = new ContainerTypeRule();
    }
}
