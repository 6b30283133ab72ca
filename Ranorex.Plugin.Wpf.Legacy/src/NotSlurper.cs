using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf
{
	/// <summary>
	/// A NotSlurper doesn`t change anything
	/// </summary>
	sealed class NotSlurper : IDepoSlurper
	{
		/// <summary>
		/// It keeps no state, so a single shared instance serves all callers.
		/// </summary>
		public static readonly IDepoSlurper Instance = new NotSlurper();
		
		public DependencyObject SlurpFromFixedElement(DependencyObject root)
		{
			// The root is returned unchanged.
			return root;
		}
	}
}
