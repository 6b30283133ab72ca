/*
 * Marks a type as Decorator when it carries EditorBrowsable with state Never or
 * DesignTimeVisible(false), checking in that order. Any other case, including
 * EditorBrowsableState.Advanced or no attribute at all, returns Unknown.
 */
namespace Ranorex.Plugin.Wpf
{
	using System;
	using System.Windows;
	using System.ComponentModel;
	using System.Linq;

	/// <summary>
	/// Maps types hidden from the editor or the designer to the Decorator role
	/// </summary>
	internal class EditorBrowseableStateRule : IRoleTypeRule {
		public static IRoleTypeRule Instance = new EditorBrowseableStateRule();


		public RanorexRole GetRole(DependencyObject dependencyObject) {
			Type type = dependencyObject.GetType();
			// Passing true for inherit lets attributes declared on base classes count, subject to
			// each attribute's own Inherited setting; only the first attribute returned is
			// examined.
			EditorBrowsableAttribute editorBrowsableAttribute = type.GetCustomAttributes(typeof (EditorBrowsableAttribute), true).OfType<EditorBrowsableAttribute>().FirstOrDefault();
			if (editorBrowsableAttribute != null && editorBrowsableAttribute.State == EditorBrowsableState.Never) {
				return RanorexRole.Decorator;
			}
			DesignTimeVisibleAttribute designTimeVisibleAttribute = type.GetCustomAttributes(typeof(DesignTimeVisibleAttribute), true).OfType<DesignTimeVisibleAttribute>().FirstOrDefault();
			if (designTimeVisibleAttribute != null && designTimeVisibleAttribute.Visible == false) {
				return RanorexRole.Decorator;
			}
			return RanorexRole.Unknown;
		}
	}
}
