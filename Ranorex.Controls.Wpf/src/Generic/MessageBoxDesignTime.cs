/*
 * Supplies fixed sample values for every IMessageBoxViewModel member, so a view bound to that
 * interface shows a title, caption, message, link text and icon without a real view model behind
 * it.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Ranorex.Controls.Wpf.Util;

namespace Ranorex.Controls.Wpf.Generic
{
	// This class only provides design-time data sources for the ViewModels provided by the MessageBoxViewModel.cs
	public class MessageBoxDesignTime : Mvvm.ViewModel, IMessageBoxViewModel
	{
		#region Information Provider
		/// <summary>
		/// Left null, so the link text below has no Hyperlink object behind it.
		/// </summary>
		public Hyperlink HyperLink { get; set; } = null;
		public MessageBoxSeverity Severity { get; } = MessageBoxSeverity.Info;
		public string Title { get; set; } = "Ranorex Info";
		public string Caption { get; } = "Really unshare published report?";
		public string Message { get; } = "Proceed to stop sharing this report, when possible, notify users before you stop sharing a report. Previously generated share links will be invalidated.";
		public string HyperLinkText { get; set; } = "Read more in our User Guide section.";
		/// <summary>
		/// Converted from the error bitmap once, when the instance is built, even though Severity
		/// is Info.
		/// </summary>
		public ImageSource Icon { get; set; } = Properties.Resources.Icon_Error_48.ConvertToImageSource();
		#endregion
	}
}
