using System;
using System.Diagnostics;
using System.Windows;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

using Ranorex.Controls.Wpf.Util;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls.Wpf.Generic
{
	/// <summary>
	/// MessageBox class extension that is enabled to take a MessageBoxSeverity for activation:
	/// </summary>
	/// <example>
	/// This sample shows how to show a Message box warning by creating the
	/// MessageboxDialog with the 3 parameter factory method.
	/// <code>
	/// var caption = "Do you confirm of setting values for custom unit?";
	/// var message = $"This repository has Collapsed and Panels custom templates defined already. Would you like to overwrite the existing Panels and Collapsed values?";
	/// Ranorex.Controls.Wpf.Generic.MessageBoxDialog.Create(MessageBoxSeverity.Warning, caption, message)
	/// </code>
	/// </example>
	public partial class MessageBoxDialog : Window
	{
		#region Information Provider
		/// <summary>
		/// Every dialog returned by the setters shares this one view model. A change made through
		/// any of them is seen by all of them and by Show.
		/// </summary>
		private readonly IMessageBoxViewModel viewModel;
		private Uri ThemeSourceUri;
		#endregion

		#region Members
		/// <summary>
		/// The constructor that can be used for the initial message box dialog to be constructed.
		/// </summary>
		/// <param name="vm">IMessageBoxViewModel interface containing the condensed message box information</param>
		private MessageBoxDialog(IMessageBoxViewModel vm)
		{
			// Each new dialog starts with the default theme. SetTheme, or the copy made in the
			// setters, replaces this value.
			this.ThemeSourceUri = WpfThemeManager.GetThemeSourceUri(Libs.FormsTheme.Themes.Default);
			// The DataContext and the field hold the same object, so bindings read exactly what
			// the setters write.
			this.DataContext = viewModel = vm;
		}

		/// <summary>
		/// Creates a message box instance with given severity, caption, and message.
		/// </summary>
		/// <param name="severity">Severity of the message: Warning, Info, Error</param>
		/// <param name="caption">The header text in the dialog box</param>
		/// <param name="message">The main message displayed in the dialog box</param>
		/// <returns></returns>
		public static MessageBoxDialog Create(MessageBoxSeverity severity, string caption, string message)
		{
			// Empty text with a null hyperlink passes the view model check. The link TextBlock
			// then collapses through the DataTrigger on "".
			return new MessageBoxDialog(new MessageBoxViewModel(severity, caption, message, "", null));
		}

		/// <summary>
		/// Sets a hyperlink to paste onto the message dialog.
		/// </summary>
		/// <param name="hyperlinkText">Text to display on the hyperlink</param>
		/// <param name="hyperlink">The hyperlink to paste.</param>
		/// <returns>The message dialog as newly created for method chaining.</returns>
		public MessageBoxDialog SetHyperlink(string hyperlinkText, Hyperlink hyperlink)
		{
			viewModel.HyperLinkText = hyperlinkText;
			viewModel.HyperLink = hyperlink;
			// The constructor resets ThemeSourceUri to the default, so it is copied here to keep a
			// theme chosen earlier in the chain.
			return new MessageBoxDialog(viewModel) { ThemeSourceUri = this.ThemeSourceUri };
		}

		/// <summary>
		/// Sets the title of the message box dialog.
		/// </summary>
		/// <param name="title">The title to use as the dialog header.</param>
		/// <returns>The message dialog as newly created for method chaining.</returns>
		public MessageBoxDialog SetTitle(string title)
		{
			viewModel.Title = title;
			return new MessageBoxDialog(viewModel) { ThemeSourceUri = this.ThemeSourceUri };
		}

		/// <summary>
		/// Sets the icon to paste onto the message dialog.
		/// </summary>
		/// <param name="img">Image to use as the icon.</param>
		/// <returns>The message dialog as newly created for method chaining.</returns>
		public MessageBoxDialog SetIcon(Bitmap img)
		{
			viewModel.Icon = img.ConvertToImageSource();
			return new MessageBoxDialog(viewModel) { ThemeSourceUri = this.ThemeSourceUri };
		}

		/// <summary>
		/// Sets the theme resources to use. Only has an effect if done before loading the dialog.
		/// </summary>
		/// <param name="theme">Theme that user wants dialog to use after show() has been enacted.</param>
		/// <returns>The message dialog that was used to set the theme asserted.</returns>
		public MessageBoxDialog SetTheme(Theme theme)
		{
			// Unlike the other setters, this returns the same instance. The URI is read only in
			// Show, when the theme dictionary is merged.
			this.ThemeSourceUri = WpfThemeManager.GetThemeSourceUri(theme);
			return this;
		}

		/// <summary>
		 /// Show the MessageBox dialog in the context of a modal MessageBox popup.
		 /// </summary>
		public void Show()
		{
			// Show always builds a fresh window. Owner is null when there is no current
			// Application or it has no MainWindow. The theme dictionary is merged into this
			// window's own Resources, where its DynamicResource keys resolve.
			var dialog =  new MessageBoxDialog(viewModel) {
				Owner = Application.Current?.MainWindow,
				Resources = {
					MergedDictionaries = {
						new ResourceDictionary { Source = ThemeSourceUri }
					}
				}
			};

			// InitializeComponent runs only here, after the theme dictionary is in place, so the
			// markup's DynamicResource lookups find the theme's brushes.
			dialog.InitializeComponent();
			// ShowDialog blocks until the window closes. The OK button has IsCancel set, so
			// clicking it or pressing Esc closes the window.
			dialog.ShowDialog();
		}

		/// <summary>
		/// A hook into the wpf Navigating event that is triggered when a hyperlink is clicked on the message box dialog.
		/// This method is set in the markup when the property Help link is built via the MessageBox viewmodel.
		/// </summary>
		/// <param name="sender">Hyperlink that was clicked.</param>
		/// <param name="e">Event arguments for the link navigation event.</param>
		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{

			// UseShellExecute must be true for a URL to open in the default browser on .NET.
			// AbsoluteUri throws for a relative Uri, so the link needs an absolute address.
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri)
			{
				UseShellExecute = true
			});
			// The request is marked as consumed so no handler further up the tree acts on it
			// again.
			e.Handled = true;
		}

		#endregion
	}
}
