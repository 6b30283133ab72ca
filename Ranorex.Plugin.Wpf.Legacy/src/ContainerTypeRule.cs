/*
 * Decides whether a WPF DependencyObject should get the Container role, returning
 * RanorexRole.Container on the first check that matches and RanorexRole.Unknown when none does.
 * The checks come in four kinds: `is` tests against WPF framework types and the IScrollInfo
 * interface, suffix tests on the runtime type's simple name, exact or suffix tests on the names
 * TypeHelper.GetInheritanceHierarchy yields for that type, and one test on a
 * TemplatePartAttribute. Every match returns the same role, so reordering the checks changes only
 * how many of them run before a hit, not the outcome.
 */
namespace Ranorex.Plugin.Wpf {
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Linq;

	
	/// <summary>
	/// Extends the container controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class ContainerTypeRule : IRoleTypeRule {
		
		/// <summary>
		/// A null argument fails every `is` test below and then throws NullReferenceException at
		/// the first GetType call.
		/// </summary>
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			if(dependencyObject is Panel) {
				return RanorexRole.Container;
			}
			if (dependencyObject is WebBrowser) {
				return RanorexRole.Container;
			}
			if (dependencyObject is Viewport3D) {
				return RanorexRole.Container;
			}
			if (dependencyObject is GroupBox) {
				return RanorexRole.Container;
			}
			if (dependencyObject is GroupItem) {
				return RanorexRole.Container;
			}
			if (dependencyObject is ScrollViewer) {
				return RanorexRole.Container;
			}
			if (dependencyObject is Viewbox) {
				return RanorexRole.Container;
			}
			if (dependencyObject is Page) {
				return RanorexRole.Container;
			}
			if (dependencyObject is MediaElement) {
				return RanorexRole.Container;
			}
			if (dependencyObject is InkCanvas) {
				return RanorexRole.Container;
			}
			if (dependencyObject is InkPresenter) {
				return RanorexRole.Container;
			}
			if (dependencyObject is Frame) {
				return RanorexRole.Container;
			}
			if (dependencyObject is Expander) {
				return RanorexRole.Container;
			}
			if (dependencyObject is HeaderedContentControl) {
				return RanorexRole.Container;
			}
			// This is an interface test, so a custom scrolling host that implements IScrollInfo
			// matches whatever its base class is.
			if (dependencyObject is IScrollInfo) {
				return RanorexRole.Container;
			}

			// Name tests use the simple type name without its namespace and compare
			// case-sensitively, so a type named "DockContainer" matches here while "Dockcontainer"
			// would not.
			if (dependencyObject.GetType().Name.EndsWith("Container")) {
				return RanorexRole.Container;
			}
			if (dependencyObject.GetType().Name.EndsWith("LayoutControl")) {
				return RanorexRole.Container;
			}
			if (dependencyObject is ContentControl) {
				return RanorexRole.Container;
			}
			if (dependencyObject is ContentPresenter) {
				return RanorexRole.Container;
			}
			if (dependencyObject.GetType().Name.EndsWith("ContentPresenter")) {
				return RanorexRole.Container;
			}
            if (dependencyObject.GetType().Name.EndsWith("ItemPresenter")) {
                return RanorexRole.Container;
            }
            // Hierarchy tests match by simple name only, so a type with the name NavBarViewBase
            // from any assembly or namespace counts, and this code needs no compile-time reference
            // to it.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "NavBarViewBase" == n)) {
	            return RanorexRole.Container;
            }
			if (dependencyObject.GetType().Name.EndsWith("Panel")) {
				return RanorexRole.Container;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "LayerBase" == n)) {
				return RanorexRole.Container;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n.EndsWith("PresenterBase"))) {
				return RanorexRole.Container;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n.EndsWith("ContentBase"))) {
				return RanorexRole.Container;
			}

			if(dependencyObject.GetType().Name.EndsWith("Presenter")) {
				return RanorexRole.Container;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "WindowsFormsHost" == n)) {
				return RanorexRole.Container;
			}
			// Only the first TemplatePartAttribute returned is read, with inherited attributes
			// included; a control whose first template part has Type Canvas matches, while one
			// that names Canvas only in a later part does not.
			TemplatePartAttribute templatePartAttrib = dependencyObject.GetType().GetCustomAttributes(typeof(TemplatePartAttribute), true).FirstOrDefault() as TemplatePartAttribute;
			if (templatePartAttrib != null && templatePartAttrib.Type == typeof(Canvas)) {
				return RanorexRole.Container;
			}
			if (dependencyObject.GetType().Name.EndsWith("Viewport3D")) {
				return RanorexRole.Container;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "SeriesViewer" == n)) {
				return RanorexRole.Container;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t =>t.Name).Any(n => n.EndsWith("DetailPane"))) {
				return RanorexRole.Container;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t=>t.Name).Any(n => "CartesianSeries3D" == n)) {
				return RanorexRole.Container;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "TimeIntervalControlBase" == n)) {
				return RanorexRole.Container;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "WebControl" == n)) {
				return RanorexRole.Container;
			}
			return RanorexRole.Unknown;
		}

		/// <summary>
		/// This is a shared instance; the class holds no fields, so one object can serve every
		/// caller.
		/// </summary>
		public static readonly IRoleTypeRule Instance = new ContainerTypeRule();
	}
}
