/*
 * Registers a WPF attached string property, PathName, that any DependencyObject can carry; the
 * static GetPathName and SetPathName accessors read and write it through PathNameProperty.
 */
using System.Windows;

namespace ICSharpCode.Core.Presentation
{
	public class ToolbarAddInAttach
	{
		public static string GetPathName(DependencyObject obj)
		{
			return (string)obj.GetValue(PathNameProperty);
		}
		
		public static void SetPathName(DependencyObject obj, string value)
		{
			obj.SetValue(PathNameProperty, value);
		}
		
		/// <summary>
		/// The default is null, so GetPathName returns null on any object where PathName was never
		/// set.
		/// </summary>
		public static readonly DependencyProperty PathNameProperty =
			DependencyProperty.RegisterAttached("PathName",
			                                    typeof(string),
			                                    typeof(ToolbarAddInAttach),
			                                    new FrameworkPropertyMetadata(null));
	}
}
