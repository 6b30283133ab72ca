/*
 * Edits proxy settings in a dialog. The constructor copies a ProxySettings value, or a default one
 * for null, into the controls. The radio buttons enable the user name and password boxes only for
 * custom credentials. OK rebuilds Settings from the controls, validates it, and closes with
 * DialogResult.OK only when validation passes. Callers read the result from Settings after the
 * dialog closes.
 */
using System;
using System.Net;
using System.Security;
using System.Windows.Forms;

namespace Infralution.Licensing
{
	/// <summary>
	/// Dialog to allow configuration of proxy server settings.
	/// </summary>
	public class SubscriptionConfigureProxyForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Button okButton;
		private Button cancelButton;
		private Label serverUrlLabel;
		private TextBox serverUrlTextBox;
		private Label passwordLabel;
		private Label userNameLabel;
		private TextBox userNameTextBox;
		private TextBox passwordTextBox;
		private RadioButton rbCustom;
		private RadioButton rbDefault;
		private RadioButton rbAnonymous;
		private GroupBox gpCredentials;
		private Label lblCredentialsType;

		public ProxySettings Settings { get; private set; }

		public SubscriptionConfigureProxyForm(ProxySettings settings)
		{
			InitializeComponent();
			Settings = settings ?? new ProxySettings();
			SetFormFromSettings();
		}

		private void SetFormFromSettings()
		{
			serverUrlTextBox.Text = Settings.URL;
			rbAnonymous.Checked = Settings.AuthType == ProxySettings.AuthenticationType.Anonymous;
			rbDefault.Checked = Settings.AuthType == ProxySettings.AuthenticationType.Default;
			rbCustom.Checked = Settings.AuthType == ProxySettings.AuthenticationType.Custom;
			userNameTextBox.Text = Settings.Credentials?.UserName;
			passwordTextBox.Text = Settings.Credentials?.Password;
		}

		private void rbAnonymous_CheckedChanged(object sender, EventArgs e)
		{
			// Anonymous and default authentication take no user name or password, so both boxes
			// are disabled.
			userNameTextBox.Enabled = false;
			passwordTextBox.Enabled = false;
		}

		private void rbDefault_CheckedChanged(object sender, EventArgs e)
		{
			userNameTextBox.Enabled = false;
			passwordTextBox.Enabled = false;
		}

		private void rbCustom_CheckedChanged(object sender, EventArgs e)
		{
			userNameTextBox.Enabled = true;
			passwordTextBox.Enabled = true;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Settings is replaced before validation, so it holds the gathered values even when
			// validation fails and the dialog stays open.
			GatherSettings();

			// validate user's input and show the right message if there was an error
			var (isValid, errorMessage) = ValidateSettings();
			if (!isValid)
			{
				MessageBox.Show(this, errorMessage, LicenseResources.ValidationErrorHeaderText, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		private void GatherSettings()
		{
			// When neither Anonymous nor Default is checked, Custom is assumed.
			var type = rbAnonymous.Checked ? ProxySettings.AuthenticationType.Anonymous
				: rbDefault.Checked ? ProxySettings.AuthenticationType.Default
				: ProxySettings.AuthenticationType.Custom;
			// Only the custom type carries a NetworkCredential, and its password is wrapped in a
			// read-only SecureString.
			Settings = type != ProxySettings.AuthenticationType.Custom
				? new ProxySettings(serverUrlTextBox.Text, type)
				: new ProxySettings(serverUrlTextBox.Text, new NetworkCredential(userNameTextBox.Text, ConvertToSecureString(passwordTextBox.Text)));
		}

		private static SecureString ConvertToSecureString(string password)
		{
			var secureString = new SecureString();
			foreach (var c in password)
				secureString.AppendChar(c);
			secureString.MakeReadOnly();
			return secureString;
		}

		private (bool isValid, string errorMessage) ValidateSettings()
		{
			bool isValid = true;
			var errorMessage = string.Empty;

			// empty proxy URL - this means no proxy and it's valid
			if (string.IsNullOrWhiteSpace(Settings.URL))
				return (isValid, errorMessage);

			// proxy URL is malformed
			else if(!ValidateUrl(Settings.URL))
			{
				isValid = false;
				errorMessage = LicenseResources.InvalidProxyUrlErrorMessage;
			}
			else if (Settings.AuthType == ProxySettings.AuthenticationType.Custom)
			{
				// Only the first problem is reported, because a blank user name is checked before
				// a blank password.
				if (string.IsNullOrWhiteSpace(Settings.Credentials?.UserName))
				{
					isValid = false;
					errorMessage = LicenseResources.InvalidProxyUsernameErrorMessage;
				}
				else if (string.IsNullOrWhiteSpace(Settings.Credentials?.Password))
				{
					isValid = false;
					errorMessage = LicenseResources.InvalidProxyPasswordErrorMessage;
				}
			}

			return (isValid, errorMessage);
		}

		private static bool ValidateUrl(string url)
		{
			return Uri.TryCreate(url, UriKind.Absolute, out var _);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Control text, positions and sizes come from the form's resource file. AcceptButton makes
		/// Enter run the OK handler, and the Cancel button's DialogResult closes the dialog without
		/// validation.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubscriptionConfigureProxyForm));
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.serverUrlLabel = new System.Windows.Forms.Label();
			this.serverUrlTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.userNameLabel = new System.Windows.Forms.Label();
			this.userNameTextBox = new System.Windows.Forms.TextBox();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.rbCustom = new System.Windows.Forms.RadioButton();
			this.rbDefault = new System.Windows.Forms.RadioButton();
			this.rbAnonymous = new System.Windows.Forms.RadioButton();
			this.gpCredentials = new System.Windows.Forms.GroupBox();
			this.lblCredentialsType = new System.Windows.Forms.Label();
			this.gpCredentials.SuspendLayout();
			this.SuspendLayout();

			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);

			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;

			resources.ApplyResources(this.serverUrlLabel, "serverUrlLabel");
			this.serverUrlLabel.Name = "serverUrlLabel";

			resources.ApplyResources(this.serverUrlTextBox, "serverUrlTextBox");
			this.serverUrlTextBox.Name = "serverUrlTextBox";

			resources.ApplyResources(this.passwordLabel, "passwordLabel");
			this.passwordLabel.Name = "passwordLabel";

			resources.ApplyResources(this.userNameLabel, "userNameLabel");
			this.userNameLabel.Name = "userNameLabel";

			resources.ApplyResources(this.userNameTextBox, "userNameTextBox");
			this.userNameTextBox.Name = "userNameTextBox";

			resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
			this.passwordTextBox.Name = "passwordTextBox";

			resources.ApplyResources(this.rbCustom, "rbCustom");
			this.rbCustom.Name = "rbCustom";
			this.rbCustom.TabStop = true;
			this.rbCustom.UseVisualStyleBackColor = true;
			this.rbCustom.CheckedChanged += new System.EventHandler(this.rbCustom_CheckedChanged);

			resources.ApplyResources(this.rbDefault, "rbDefault");
			this.rbDefault.Name = "rbDefault";
			this.rbDefault.TabStop = true;
			this.rbDefault.UseVisualStyleBackColor = true;
			this.rbDefault.CheckedChanged += new System.EventHandler(this.rbDefault_CheckedChanged);

			resources.ApplyResources(this.rbAnonymous, "rbAnonymous");
			this.rbAnonymous.Name = "rbAnonymous";
			this.rbAnonymous.TabStop = true;
			this.rbAnonymous.UseVisualStyleBackColor = true;
			this.rbAnonymous.CheckedChanged += new System.EventHandler(this.rbAnonymous_CheckedChanged);

			this.gpCredentials.Controls.Add(this.lblCredentialsType);
			this.gpCredentials.Controls.Add(this.passwordTextBox);
			this.gpCredentials.Controls.Add(this.rbCustom);
			this.gpCredentials.Controls.Add(this.userNameTextBox);
			this.gpCredentials.Controls.Add(this.rbAnonymous);
			this.gpCredentials.Controls.Add(this.passwordLabel);
			this.gpCredentials.Controls.Add(this.userNameLabel);
			this.gpCredentials.Controls.Add(this.rbDefault);
			resources.ApplyResources(this.gpCredentials, "gpCredentials");
			this.gpCredentials.Name = "gpCredentials";
			this.gpCredentials.TabStop = false;

			resources.ApplyResources(this.lblCredentialsType, "lblCredentialsType");
			this.lblCredentialsType.Name = "lblCredentialsType";

			this.AcceptButton = this.okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.serverUrlTextBox);
			this.Controls.Add(this.serverUrlLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.gpCredentials);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SubscriptionConfigureProxyForm";
			this.gpCredentials.ResumeLayout(false);
			this.gpCredentials.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
