/*
 * Code-behind for a user control; creating it only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ranorex.Common.Types;

namespace Ranorex.Controls.Wpf
{
	public partial class ActivityIndicator : UserControl
	{
		public ActivityIndicator()
		{
			this.InitializeComponent();
		}
	}
}
