/*
 * View models for a confirmation dialog that offers a "don't show again" option: a runtime one
 * filled from constructor arguments, and a design-time one with fixed resource texts. Both keep
 * the persisted flag in a DontShowAgainViewModel keyed by a dialog id. OK applies the checkbox
 * value through that object, while Cancel only sets HasBeenCanceled. ShouldShowInfo reads the
 * stored flag rather than the checkbox, so callers can check it before showing the dialog.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Dialogs
{
	using Imaging = System.Windows.Interop.Imaging;
	internal sealed class ConfirmationDialogViewModel : ViewModel, IConfirmationDialogViewModel
	{
		/// <summary>
		/// Forwards to BitmapExtension; it is public static so the design-time model can reuse it.
		/// </summary>
		public static ImageSource ConvertToImageSource(Bitmap bmp)
		{
			return Ranorex.Controls.Wpf.Util.BitmapExtension.ConvertToImageSource(bmp);
		}

		private readonly DontShowAgainViewModel vm;

		/// <summary>
		/// Chains to the private constructor first, so the commands and the don't-show-again store
		/// exist before the texts are set; omitted texts default to empty strings.
		/// </summary>
		public ConfirmationDialogViewModel(string dialogDontShowId, string dialogTitle, Bitmap iconSource,
			string headerText, string messageText = "", string hyperlinkText = "", string questionText = "")
			: this(dialogDontShowId)
		{
			this.IconSource = ConvertToImageSource(iconSource);
			this.DialogTitle = dialogTitle;
			this.DialogHeadline = headerText;
			this.DialogMessage = messageText;
			this.DialogHyperlinkText = hyperlinkText;
			this.DialogQuestion = questionText;
		}

		private ConfirmationDialogViewModel(string dialogDontShowId)
		{
			// The id is captured in a lambda, so the store reads it on demand instead of receiving
			// a copy.
			this.vm = new DontShowAgainViewModel(() => dialogDontShowId);
			// OK passes the current checkbox value, while Cancel leaves the stored state
			// untouched.
			this.CommandOk = new DelegateCommand(() => this.vm.ApplyDoNotShowAgainState(DontShowAgain));
			this.CommandCanceled = new DelegateCommand(() => HasBeenCanceled = true);
		}

		public ICommand CommandOk { get; private set; }
		public ICommand CommandCanceled { get; private set; }

		/// <summary>
		/// Reads vm.DoNotShowAgain rather than the DontShowAgain property, so ticking the checkbox
		/// alone does not change this value.
		/// </summary>
		public bool ShouldShowInfo { get { return !vm.DoNotShowAgain; } }
		public bool HasBeenCanceled { get; private set; }

		public string DialogQuestion { get; }

		public bool DontShowAgain
		{
			get
			{
				return this.dontShowAgain;
			}
			set
			{
				SetProperty(ref this.dontShowAgain, value, nameof(this.DontShowAgain));
			}
		}

		public ImageSource IconSource { get; }
		public string DialogHyperlinkText { get; }
		public string DialogTitle { get; }
		public string DialogHeadline { get; }
		public string DialogMessage { get; }

		bool dontShowAgain;
	}

	/// <summary>
	/// Design-time counterpart that uses a fixed store key and the update-reference-image resource
	/// texts; its icon is converted again on every read.
	/// </summary>
	sealed class ConfirmationDialogViewModelDesignTime : ViewModel, IConfirmationDialogViewModel
	{
		private readonly DontShowAgainViewModel vm;

		public ConfirmationDialogViewModelDesignTime()
		{
			this.vm = new DontShowAgainViewModel(() => "ConfirmationDialogTemplateDesignTime");
			this.CommandOk = new DelegateCommand(() => this.vm.ApplyDoNotShowAgainState(DontShowAgain));
			this.CommandCanceled = new DelegateCommand(() => HasBeenCanceled = true);
		}

		public ICommand CommandOk { get; private set; }
		public ICommand CommandCanceled { get; private set; }

		public bool ShouldShowInfo { get { return !vm.DoNotShowAgain; } }
		public bool HasBeenCanceled { get; private set; }

		public string DialogQuestion
		{
			get { return ConfirmationDialog_Resource.UpdateReferenceImageQuestion; }
		}

		public bool DontShowAgain
		{
			get { return this.dontShowAgain; }
			set { SetProperty(ref this.dontShowAgain, value, nameof(this.DontShowAgain)); }
		}

		public ImageSource IconSource
		{
			get { return ConfirmationDialogViewModel.ConvertToImageSource(Images.ReplaceImage64); }
		}

		public string DialogHyperlinkText
		{
			get { return "For more information, visit our website."; }
		}

		public string DialogTitle
		{
			get { return ConfirmationDialog_Resource.UpdateReferenceImageTitle; }
		}

		public string DialogHeadline
		{
			get { return ConfirmationDialog_Resource.UpdateReferenceImageHeadline; }
		}

		public string DialogMessage
		{
			get { return ConfirmationDialog_Resource.UpdateReferenceImageMessage; }
		}

		bool dontShowAgain;
	}
}
