/*
 * Code-behind for a WPF dialog window whose two button handlers set DialogResult to false or true
 * and close it, so a caller of ShowDialog learns which button was pressed. Static members supply a
 * converter and a formatted hint for bindings.
 */
using System.Windows;
using Ranorex.Controls.Whitelisting.Resources;
using Ranorex.Mvvm.Converters;
using Ranorex.Core.ProcessHandling;

namespace Ranorex.Controls.Whitelisting.Views
{
	/// <summary>
	/// Interaction logic for AdvancedDialog.xaml
	/// </summary>
	public partial class AdvancedDialog : Window
	{
		/// <summary>
		/// Yields true only for the boolean false; true, null and non-bool inputs all give false.
		/// </summary>
		public static readonly FuncConvertDelegate InvertBool = (v, _) => v is bool b && !b;
		public static string                       AdvancedRegexHint => string.Format (WhitelistingLocalization.AdvancedRegexHint, ProcessLogic.RegexPrefix);


		public AdvancedDialog ()
		{
			InitializeComponent ();
		}

		private void CancelButton_Click (object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close ();
		}

		private void AddToWhitelistButton_Click (object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close ();
		}
	}
}
