using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Ranorex.Controls.Wpf.Properties;
using Ranorex.Controls.Wpf.Util;

namespace Ranorex.Controls.Wpf.Generic
{
	/// <summary>
	/// Defines the severity type of the Message box object. There are 3 available severity classes:
	/// Warning, Error and Info and this enumeration specifies which one to use within the message box dialog.
	/// </summary>
	public enum MessageBoxSeverity
	{
		/// <summary>
		/// ResolveSeverity needs a case for every member here. A member without a case makes the
		/// MessageBoxViewModel constructor throw ArgumentOutOfRangeException. Warning is the
		/// default value 0.
		/// </summary>
		Warning,
		Error,
		Info
	}

	/// <summary>
	/// The interface IMessageBoxViewModel defines the message box dialog and is meant to be used
	/// when constructing a message box dialog view. As of now, the message box dialog includes at most
	/// a message, caption, hyper link and the severity of the message box indicating to the users the
	/// call to action for the MessageBox dialog itself. The interface expects implementations to define
	/// these parameters on their classes of preference.
	/// </summary>
	public interface IMessageBoxViewModel
	{
		/// <summary>
		/// Defines the severity of the message box dialog. There are 3 severities currently supported:
		/// Warning, Error, Info.This parameter defines the severity to be Displayed on the dialog or the
		/// object constructor depending on the implementation. If set by the constructor, consider the
		/// Severity set to be ReadOnly to provide better assurance to users.
		/// </summary>
		MessageBoxSeverity Severity { get; }

		/// <summary>
		/// Defines the caption (bold non-writable) text on the message box dialog.
		/// This parameter is currently used as a question that the user is expected to confirm
		/// his/her interest in. This parameter has been separated from the body as not to confuse
		/// this parameter with the other informational parameters which also could be viewed similar
		/// to this parameter if grouped together.
		/// </summary>
		string Caption { get; }

		/// <summary>
		/// Defines the message (body) text on the message box dialog. This parameter is used
		/// as an informational text in the body of the message box which provides the user information
		/// necessary to decide whether to take an action or not.
		/// </summary>
		string Message { get; }

		/// <summary>
		/// Defines the text of the hyper link that is set for the controls. Instead of including
		/// any action/help links within the message box object's constructor, this approach lets
		/// developers define the customized hyper link.
		/// This parameter is consumed within the Views/MessageBoxDialog.xaml to define the
		/// text to be displayed in the hyper link control.
		/// </summary>
		string HyperLinkText { get; set; }

		/// <summary>
		/// Defines the hyperlink object that is set for the controls. Instead of including
		/// any action/help links within the message box object's constructor, this approach
		/// lets developers define the customized hyper link.
		/// </summary>
		Hyperlink HyperLink { get; set; }

		/// <summary>
		/// Title of the MessageBoxDialog. This parameter used to name the title where presented.
		/// If not defined, the implementor will have to define alternative logic.
		/// </summary>
		string Title { get; set; }

		/// <summary>
		/// Defines the target icon that is set for the controls. This approach lets developers
		/// define a specific icon to be used within the dialog.
		/// </summary>
		ImageSource Icon { get; set; }
	}

	/// <summary>
	/// A class implementation of the IMessageBoxViewModel interface which sets the
	/// Severity of the message box to the instantiating/owner object for a business logic
	/// service to take care of handling how message boxes to be displayed.
	/// Pass the hyper-link parameters to the constructor to give users opportunity
	/// to learn more about the warning/error or inform that provide more valuable information.
	/// </summary>
	public class MessageBoxViewModel : Mvvm.ViewModel, IMessageBoxViewModel
	{
		#region Information Provider
		/// <summary>
		/// Severity, Caption and Message are set only in the constructor. Title, Icon and the
		/// hyperlink pair stay settable so the dialog's SetTitle, SetIcon and SetHyperlink can
		/// replace them after construction.
		/// </summary>
		public MessageBoxSeverity Severity { get; }
		public string Title { get; set; }
		public string Caption { get; }
		public string Message { get; }
		public string HyperLinkText { get; set; }
		public Hyperlink HyperLink { get; set; }
		public ImageSource Icon { get; set; }
		#endregion

		#region Constructor & Definition
		/// <summary>
		/// Creates the message box view model with the given severity, caption and message and,
		/// optionally, a help link text and the hyperlink holding the target address to navigate to
		/// within a browser.
		/// </summary>
		/// <param name="severity">Type of dialog to set: e.g. Warning, Info or Error.</param>
		/// <param name="caption">Question in bold that will be set within the message box dialog.</param>
		/// <param name="message">The message provided to the user.</param>
		/// <param name="hyperLinkText">
		/// The accompanying text that will be displayed as part of the hyperlink itself.
		/// This will be set as a Run within Ranorex.Controls.Wpf.MessageBoxDialog.xaml
		/// however now as Uri is optional parameter MessageBoxDialog allows for the scenario where messages
		/// do not require hyperlink.
		/// </param>
		/// <param name="hyperLink">
		/// Sets the hyperlink for the message box. Its navigation Uri is required whenever a hyperlink text is given.
		/// </param>
		public MessageBoxViewModel(MessageBoxSeverity severity, string caption, string message, string hyperLinkText = "", Hyperlink hyperLink = null)
		{
			//If default we will not throw an exception.
			if (!String.IsNullOrEmpty(hyperLinkText))
			{
				// The check runs only when a link text is given, so empty or null text accepts a
				// null hyperlink. A NavigateUri that is null or whose ToString is empty counts as
				// missing. The ?. keeps a null NavigateUri from throwing here.
				if (hyperLink == null || String.IsNullOrEmpty(hyperLink.NavigateUri?.ToString()))
				{
					// Throwing from the constructor means no view model exists with visible link
					// text but no target to open.
					throw new ArgumentException("Please provide navigation Uri for the hyperlink in the dialog.", nameof(hyperLink));
				}
			}
			// Caption could be the question: i.e. "Do you wish to delete this report?"
			// Notice that the caption is set to be ReadOnly for better guarantee..
			// The application generally should not need to change the caption in this case.
			Severity = severity;
			// This must follow the Severity assignment because ResolveSeverity reads
			// this.Severity. Called any earlier, it would see the default Warning and set the
			// wrong icon and title.
			ResolveSeverity(); // Will be used to set the .ico images and titles.
			// The hyperlink is stored even when the text is empty. The view hides the link by
			// checking HyperLinkText, not HyperLink.
			HyperLink = hyperLink;
			Message = message; // Message includes a description about the message being sent.
			Caption = caption; // Caption includes a call to action question.
			HyperLinkText = hyperLinkText;
		}

		/// <summary>
		/// This method provides the mapping for the MessageBoxDialog image types to ImageSource
		/// types. The method not only converts the given Severity to an
		/// ImageSource but it also sets the Title of the dialog. The latter is consumed in the Dialog's
		/// Title property at the xaml level.
		/// </summary>
		private void ResolveSeverity()
		{
			// Each case sets Icon and Title together. Both remain settable, so a later SetIcon or
			// SetTitle can override what is chosen here.
			switch (this.Severity)
			{
				case MessageBoxSeverity.Warning:
					this.Icon = Resources.Icon_Warning_48.ConvertToImageSource();
					Title = Resources.MessageBoxWarningTitle;
					break;
				case MessageBoxSeverity.Error:
					this.Icon = Resources.Icon_Error_48.ConvertToImageSource();
					Title = Resources.MessageBoxErrorTitle;
					break;
				case MessageBoxSeverity.Info:
					this.Icon = Resources.Icon_Info_48.ConvertToImageSource();
					Title = Resources.MessageBoxInfoTitle;
					break;
				// This is reached only by a value cast from an integer outside the declared
				// members, e.g. (MessageBoxSeverity)3.
				default:
				{
					throw new ArgumentOutOfRangeException(nameof(Severity));
				}
			}
		}
		#endregion
	}
}
