/*
 * Modal WinForms dialog that lets the user start a trial, activate a license or quit, and exposes
 * the choice through two flags. The two choice buttons set their flag and a DialogResult of OK,
 * while Quit returns Cancel. While the window handle exists, a named window property is attached
 * to it through user32 so that other code can identify the window.
 */
using System;
using Ranorex.Common.Process;
using Ranorex.Core;
using Ranorex.Libs;

using NLog;
using System.Runtime.InteropServices;

namespace Ranorex.Controls
{
	/// <summary>
	/// Form for the trial activation dialog.
	/// </summary>
	public class TrialActivationDialog : System.Windows.Forms.Form
	{
		private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Used only to open the purchase link in the default application.
		/// </summary>
		private readonly IProcessService processService;

		/// <summary>
		/// Attaches named data to a window handle; this dialog sets a nonzero marker under its
		/// property name.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool SetProp(IntPtr hWnd, string lpString, IntPtr hData);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool RemoveProp(IntPtr hWnd, string lpString);

		/// <summary>
		/// The same name is used for adding and for removing the property, so both calls must keep
		/// it in sync.
		/// </summary>
		private const string TrialDialogPropName = "RanorexTrialDialog";

		/// <summary>
		/// Constructor
		/// </summary>
		public TrialActivationDialog(IProcessService processService)
		{
			// The controls must be built before the form is used; the service is only needed once
			// the link is clicked.
			InitializeComponent();

			this.processService = processService;
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnLicense;
		private System.Windows.Forms.Button btnStartTrial;
		private System.Windows.Forms.Button btnQuit;
		private System.Windows.Forms.LinkLabel linkLblBuyNow;
		private System.Windows.Forms.PictureBox welcomeImage;
		private System.Windows.Forms.Label labelCaptionLicense;
		private System.Windows.Forms.Label labelCaptionTrial;
		private System.Windows.Forms.Label labelTextLicense;
		private System.Windows.Forms.Label labelTextTrial;
		private System.Windows.Forms.Label divider;

		/// <summary>
		/// Indicates whether the user pressed on start trial
		/// </summary>
		public bool StartTrial
		{
			// Both flags stay false when the dialog is closed with Quit or Escape.
			get;
			private set;
		}

		/// <summary>
		/// Indicates whether the user pressed on activate license
		/// </summary>
		public bool ActivateLicense
		{
			get;
			private set;
		}

		/// <inheritdoc/>
		protected override void OnHandleCreated(EventArgs e)
		{
			// The base call runs first so that Handle is valid when the property is attached.
			base.OnHandleCreated(e);

			try
			{
				SetProp(Handle, TrialDialogPropName, new IntPtr(1));
			}
			catch (Exception ex)
			{
				// A failure is only logged, so the dialog still opens without the marker.
				logger.Warn(ex, "Failed to add window property 'RanorexTrialDialog'.");
			}
		}
		
		/// <inheritdoc/>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			try
			{
				// Removed before the base call while the handle is still valid.
				RemoveProp(Handle, TrialDialogPropName);
			}
			catch (Exception ex)
			{
				logger.Warn(ex, "Failed to remove window property 'RanorexTrialDialog'.");
			}

			base.OnHandleDestroyed(e);
		}

		private void HandleStartTrial(object sender, EventArgs e)
		{
			this.StartTrial = true;
			// Setting DialogResult closes a modally shown form, so no further input is taken.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void HandleActivateLicense(object sender, EventArgs e)
		{
			this.ActivateLicense = true;
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void HandleQuit(object sender, EventArgs e)
		{
			// Leaves both flags false, so callers can tell cancellation from either choice.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		private void HandleBuyNowLink(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Marks the link as visited, then opens the purchase page in the default application.
			this.linkLblBuyNow.LinkVisited = true;
			processService.LaunchInDefaultApplication("https://www.shop.example/prices/?utm_source=rx-studio-popup&utm_medium=referral&utm_campaign=rx-studio-popup-buy_now");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are disposed only on an explicit Dispose, not from the finalizer.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: texts, positions and sizes come from the form's resources, and the
		/// Start Trial and Quit buttons are bound to Enter and Escape.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrialActivationDialog));
			this.btnLicense = new System.Windows.Forms.Button();
			this.btnStartTrial = new System.Windows.Forms.Button();
			this.btnQuit = new System.Windows.Forms.Button();
			this.linkLblBuyNow = new System.Windows.Forms.LinkLabel();
			this.welcomeImage = new System.Windows.Forms.PictureBox();
			this.labelCaptionLicense = new System.Windows.Forms.Label();
			this.labelCaptionTrial = new System.Windows.Forms.Label();
			this.labelTextLicense = new System.Windows.Forms.Label();
			this.labelTextTrial = new System.Windows.Forms.Label();
			this.divider = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.welcomeImage)).BeginInit();
			this.SuspendLayout();
			// 
			// btnLicense
			// 
			this.btnLicense.BackColor = System.Drawing.Color.FromArgb(216, 216, 216);
			this.btnLicense.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(204, 204, 204);
			this.btnLicense.FlatAppearance.BorderSize = 0;
			this.btnLicense.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(66, 175, 111);
			this.btnLicense.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(66, 175, 111);
			resources.ApplyResources(this.btnLicense, "btnLicense");
			this.btnLicense.Image = global::Ranorex.Core.CoreResources.ranorex_icon_use_license_80x80_dark;
			this.btnLicense.Name = "btnLicense";
			this.btnLicense.UseVisualStyleBackColor = false;
			this.btnLicense.Click += new System.EventHandler(this.HandleActivateLicense);
			// 
			// btnStartTrial
			// 
			this.btnStartTrial.BackColor = System.Drawing.Color.FromArgb(216, 216, 216);
			this.btnStartTrial.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(204, 204, 204);
			this.btnStartTrial.FlatAppearance.BorderSize = 0;
			this.btnStartTrial.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(66, 175, 111);
			this.btnStartTrial.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(66, 175, 111);
			resources.ApplyResources(this.btnStartTrial, "btnStartTrial");
			this.btnStartTrial.Image = global::Ranorex.Core.CoreResources.ranorex_icon_activate_trial_80x80_dark;
			this.btnStartTrial.Name = "btnStartTrial";
			this.btnStartTrial.UseVisualStyleBackColor = false;
			this.btnStartTrial.Click += new System.EventHandler(this.HandleStartTrial);
			// 
			// btnQuit
			// 
			resources.ApplyResources(this.btnQuit, "btnQuit");
			this.btnQuit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnQuit.Name = "btnQuit";
			this.btnQuit.UseVisualStyleBackColor = true;
			this.btnQuit.Click += new System.EventHandler(this.HandleQuit);
			// 
			// linkLblBuyNow
			// 
			this.linkLblBuyNow.ActiveLinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
			resources.ApplyResources(this.linkLblBuyNow, "linkLblBuyNow");
			this.linkLblBuyNow.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLblBuyNow.LinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
			this.linkLblBuyNow.Name = "linkLblBuyNow";
			this.linkLblBuyNow.TabStop = true;
			this.linkLblBuyNow.VisitedLinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
			this.linkLblBuyNow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleBuyNowLink);
			// 
			// welcomeImage
			// 
			this.welcomeImage.Image = Core.CoreResources.Recorder_Telemetry_small;
			resources.ApplyResources(this.welcomeImage, "welcomeImage");
			this.welcomeImage.Name = "welcomeImage";
			this.welcomeImage.TabStop = false;
			// 
			// labelCaptionLicense
			// 
			resources.ApplyResources(this.labelCaptionLicense, "labelCaptionLicense");
			this.labelCaptionLicense.Name = "labelCaptionLicense";
			// 
			// labelCaptionTrial
			// 
			resources.ApplyResources(this.labelCaptionTrial, "labelCaptionTrial");
			this.labelCaptionTrial.Name = "labelCaptionTrial";
			// 
			// labelTextLicense
			// 
			resources.ApplyResources(this.labelTextLicense, "labelTextLicense");
			this.labelTextLicense.Name = "labelTextLicense";
			// 
			// labelTextTrial
			// 
			resources.ApplyResources(this.labelTextTrial, "labelTextTrial");
			this.labelTextTrial.Name = "labelTextTrial";
			//
			// divider
			//
			resources.ApplyResources(this.divider, "divider");
			this.divider.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.divider.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.divider.Name = "divider";
			// 
			// TrialActivationDialog
			// 
			this.AcceptButton = this.btnStartTrial;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnQuit;
			this.ControlBox = false;
			this.Controls.Add(this.divider);
			this.Controls.Add(this.labelTextTrial);
			this.Controls.Add(this.labelTextLicense);
			this.Controls.Add(this.labelCaptionTrial);
			this.Controls.Add(this.labelCaptionLicense);
			this.Controls.Add(this.welcomeImage);
			this.Controls.Add(this.linkLblBuyNow);
			this.Controls.Add(this.btnQuit);
			this.Controls.Add(this.btnStartTrial);
			this.Controls.Add(this.btnLicense);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TrialActivationDialog";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			((System.ComponentModel.ISupportInitialize)(this.welcomeImage)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
