/*
 * A WinForms user control that edits iOS options: a .p12 certificate path, its password, a
 * provisioning-profile path and an exit-on-suspend flag. SetProperties binds an options object and
 * fills the fields from it. After that, each TextChanged or CheckedChanged handler writes straight
 * back into that same object, so there is no separate commit step. ValidateInput runs at binding,
 * after a browse and after each field's Validated event, and sets Valid and an error icon. The
 * owning dialog reads Valid and GetCertificateAndMobileProvisionWarningText before it accepts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls.Instrumentation
{
    using Container = System.ComponentModel.Container;
    using Button = System.Windows.Forms.Button;
    using CheckBox = System.Windows.Forms.CheckBox;
  /// <summary>
  /// Ios instrumentation control.
  /// </summary>
  internal class IosInstrumentationControl : UserControl
  {
    /// <summary>
    /// Error texts shown next to the failing field through the ErrorProvider.
    /// </summary>
    private static readonly string fileNotFound = "File not found";
    private static readonly string wrongPassword = "Wrong Password";

    private IContainer components;
    private Label topLabel;
    private Label labelPassword;
    private Label labelProvision;
    private Button buttonProvisionPath;
    private Label labelP12;
    private Button buttonBrowserP12Path;
    private TextBox textBoxP12Path;
    private TextBox textBoxPassword;
    private TextBox textBoxProvisionPath;
    private OpenFileDialog openFileDialogP12Path;
    private OpenFileDialog openFileDialogProvisionPath;
    private ErrorProvider errorProvider;
    private CheckBox checkBoxExitOnSuspend;

    /// <summary>
    /// Initializes a new instance of the <see cref="IosInstrumentationControl"/> class.
    /// </summary>
    public IosInstrumentationControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Gets the iOS options.
    /// </summary>
    internal IosOptions IosOptions
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets a value indicating whether the options are valid.
    /// </summary>
    internal bool Valid
    {
      get;
      private set;
    }

    internal void SetProperties(IosOptions iosOptions)
    {
      // This is assigned before the text boxes are filled because setting their Text raises
      // TextChanged, and those handlers write into IosOptions; any text change before this call
      // would dereference a null IosOptions.
      IosOptions = iosOptions;
      textBoxP12Path.Text = iosOptions.P12Path;
      textBoxPassword.Text = iosOptions.Password;
      textBoxProvisionPath.Text = iosOptions.ProvisionPath;
      checkBoxExitOnSuspend.Checked = IosOptions.InstrumentationOptions.ExitOnSuspend;
      // Putting SelectionStart at the text length places the caret after the last character of
      // each field.
      SelectEnd(textBoxP12Path);
      SelectEnd(textBoxPassword);
      SelectEnd(textBoxProvisionPath);
      // Validating at bind time means Valid reflects the incoming options even if the user never
      // touches a field.
      ValidateInput();
    }

    internal string GetCertificateAndMobileProvisionWarningText()
    {
      // Returns a warning only when all three options are non-empty; otherwise it returns an empty
      // string, which the dialog treats as no warning.
      if(!string.IsNullOrEmpty(IosOptions.P12Path) &&
        !string.IsNullOrEmpty(IosOptions.Password) &&
        !string.IsNullOrEmpty(IosOptions.ProvisionPath))
      {
        var iosUtil = RemoteServiceLocator.Instrumentation.CreateIosUtil();
        // The plain-text password is turned into a SecureString before it is passed to the remote
        // utility.
        var password = iosUtil.GetSecureString(IosOptions.Password);
        return iosUtil.GetCertificateAndMobileProvisionWarningText(IosOptions.P12Path, password, IosOptions.ProvisionPath);
      }

      return string.Empty;
    }

    private static void SelectEnd(TextBox textBox)
    {
      textBox.SelectionStart = textBox.Text.Length;
    }

    private void buttonBrowserP12Path_Click(object sender, EventArgs e)
    {
      if(openFileDialogP12Path.ShowDialog(this) == DialogResult.OK)
      {
        textBoxP12Path.Text = openFileDialogP12Path.FileName;
        ValidateInput();
      }
    }

    private void buttonProvisionPath_Click(object sender, EventArgs e)
    {
      if(openFileDialogProvisionPath.ShowDialog(this) == DialogResult.OK)
      {
        textBoxProvisionPath.Text = openFileDialogProvisionPath.FileName;
        ValidateInput();
      }
    }

    private void textBoxP12Path_TextChanged(object sender, EventArgs e)
    {
      IosOptions.P12Path = textBoxP12Path.Text;
    }

    private void textBoxProvisionPath_TextChanged(object sender, EventArgs e)
    {
      IosOptions.ProvisionPath = textBoxProvisionPath.Text;
    }

    private void textBoxPassword_TextChanged(object sender, EventArgs e)
    {
      IosOptions.Password = textBoxPassword.Text;
    }

    /// <summary>
    /// Entering any field clears every error and sets Valid to true until the next Validated event
    /// runs ValidateInput again.
    /// </summary>
    private void textBoxP12Path_Enter(object sender, EventArgs e)
    {
      ClearError();
    }

    private void textBoxP12Path_Validated(object sender, EventArgs e)
    {
      ValidateInput();
    }

    private void textBoxPassword_Enter(object sender, EventArgs e)
    {
      ClearError();
    }

    private void textBoxPassword_Validated(object sender, EventArgs e)
    {
      ValidateInput();
    }

    private void textBoxProvisionPath_Enter(object sender, EventArgs e)
    {
      ClearError();
    }

    private void textBoxProvisionPath_Validated(object sender, EventArgs e)
    {
      ValidateInput();
    }

    /// <summary>
    /// Validates the input and sets error message accordingly.
    /// </summary>
    private void ValidateInput()
    {
      // ClearError runs first so Valid starts true. The checks then run in order (P12 path,
      // password, provisioning path), and each failure sets Valid to false and returns, so only
      // the first problem gets an icon. Empty fields are skipped, so an all-empty form counts as
      // valid.
      ClearError();
      var iosUtil = RemoteServiceLocator.Instrumentation.CreateIosUtil();
      if(!string.IsNullOrEmpty(textBoxP12Path.Text) &&
        !File.Exists(textBoxP12Path.Text))
      {
        SetError(textBoxP12Path, fileNotFound);
        return;
      }

      // This check is reached only when the P12 path is empty or names an existing file, and it
      // passes the current P12 path text along with the password.
      if(!string.IsNullOrEmpty(textBoxPassword.Text) &&
        !iosUtil.IsCorrectPassword(textBoxP12Path.Text, iosUtil.GetSecureString(textBoxPassword.Text)))
      {
        SetError(textBoxPassword, wrongPassword);
        return;
      }
      if(!string.IsNullOrEmpty(textBoxProvisionPath.Text) &&
        !File.Exists(textBoxProvisionPath.Text))
      {
        SetError(textBoxProvisionPath, fileNotFound);
        return;
      }
    }

    /// <summary>
    /// Sets an error message for the given control.
    /// </summary>
    private void SetError(Control control, string text)
    {
      // This overrides the alignment and padding the designer loaded from resources, giving every
      // error icon the left side with 2 pixels of padding.
      errorProvider.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
      errorProvider.SetIconPadding(control, 2);
      errorProvider.SetError(control, text);
      Valid = false;
    }

    /// <summary>
    /// Clears all error messages.
    /// </summary>
    private void ClearError()
    {
      // Clear removes the icons from all controls, not only the one being entered.
      errorProvider.Clear();
      Valid = true;
    }

    private void checkBoxExitOnSuspend_CheckedChanged(object sender, EventArgs e)
    {
      // Writes into the nested InstrumentationOptions of the bound object.
      IosOptions.InstrumentationOptions.ExitOnSuspend = checkBoxExitOnSuspend.Checked;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
      var resources = new ComponentResourceManager(typeof(IosInstrumentationControl));
      topLabel = new Label();
      labelPassword = new Label();
      labelProvision = new Label();
      buttonProvisionPath = new Button();
      labelP12 = new Label();
      buttonBrowserP12Path = new Button();
      textBoxP12Path = new TextBox();
      textBoxPassword = new TextBox();
      textBoxProvisionPath = new TextBox();
      openFileDialogP12Path = new OpenFileDialog();
      openFileDialogProvisionPath = new OpenFileDialog();
      errorProvider = new ErrorProvider(components);
      checkBoxExitOnSuspend = new CheckBox();
      ((ISupportInitialize)errorProvider).BeginInit();
      SuspendLayout();
      // topLabel
      resources.ApplyResources(topLabel, "topLabel");
      topLabel.BackColor = Color.Transparent;
      topLabel.ForeColor = SystemColors.ControlText;
      topLabel.Image = Images.Settings_DefaultBright16;
      topLabel.Name = "topLabel";
      // labelPassword
      resources.ApplyResources(labelPassword, "labelPassword");
      labelPassword.Name = "labelPassword";
      // labelProvision
      resources.ApplyResources(labelProvision, "labelProvision");
      labelProvision.Name = "labelProvision";
      // buttonProvisionPath
      resources.ApplyResources(buttonProvisionPath, "buttonProvisionPath");
      buttonProvisionPath.Name = "buttonProvisionPath";
      buttonProvisionPath.UseVisualStyleBackColor = true;
      buttonProvisionPath.Click += new EventHandler(buttonProvisionPath_Click);
      // labelP12
      resources.ApplyResources(labelP12, "labelP12");
      labelP12.Name = "labelP12";
      // buttonBrowserP12Path
      resources.ApplyResources(buttonBrowserP12Path, "buttonBrowserP12Path");
      buttonBrowserP12Path.Name = "buttonBrowserP12Path";
      buttonBrowserP12Path.UseVisualStyleBackColor = true;
      buttonBrowserP12Path.Click += new EventHandler(buttonBrowserP12Path_Click);
      // textBoxP12Path
      resources.ApplyResources(textBoxP12Path, "textBoxP12Path");
      errorProvider.SetIconAlignment(textBoxP12Path, (ErrorIconAlignment)resources.GetObject("textBoxP12Path.IconAlignment"));
      errorProvider.SetIconPadding(textBoxP12Path, (int)resources.GetObject("textBoxP12Path.IconPadding"));
      textBoxP12Path.Name = "textBoxP12Path";
      textBoxP12Path.TextChanged += new EventHandler(textBoxP12Path_TextChanged);
      textBoxP12Path.Enter += new EventHandler(textBoxP12Path_Enter);
      textBoxP12Path.Validated += new EventHandler(textBoxP12Path_Validated);
      // textBoxPassword
      resources.ApplyResources(textBoxPassword, "textBoxPassword");
      errorProvider.SetIconAlignment(textBoxPassword, (ErrorIconAlignment)resources.GetObject("textBoxPassword.IconAlignment"));
      textBoxPassword.Name = "textBoxPassword";
      textBoxPassword.UseSystemPasswordChar = true;
      textBoxPassword.TextChanged += new EventHandler(textBoxPassword_TextChanged);
      textBoxPassword.Enter += new EventHandler(textBoxPassword_Enter);
      textBoxPassword.Validated += new EventHandler(textBoxPassword_Validated);
      // textBoxProvisionPath
      resources.ApplyResources(textBoxProvisionPath, "textBoxProvisionPath");
      errorProvider.SetIconAlignment(textBoxProvisionPath, (ErrorIconAlignment)resources.GetObject("textBoxProvisionPath.IconAlignment"));
      textBoxProvisionPath.Name = "textBoxProvisionPath";
      textBoxProvisionPath.TextChanged += new EventHandler(textBoxProvisionPath_TextChanged);
      textBoxProvisionPath.Enter += new EventHandler(textBoxProvisionPath_Enter);
      textBoxProvisionPath.Validated += new EventHandler(textBoxProvisionPath_Validated);
      // openFileDialogP12Path
      openFileDialogP12Path.DefaultExt = "p12";
      resources.ApplyResources(openFileDialogP12Path, "openFileDialogP12Path");
      // openFileDialogProvisionPath
      openFileDialogProvisionPath.DefaultExt = "mobileprovision";
      resources.ApplyResources(openFileDialogProvisionPath, "openFileDialogProvisionPath");
      // errorProvider
      errorProvider.ContainerControl = this;
      resources.ApplyResources(errorProvider, "errorProvider");
      // checkBoxExitOnSuspend
      resources.ApplyResources(checkBoxExitOnSuspend, "checkBoxExitOnSuspend");
      checkBoxExitOnSuspend.Name = "checkBoxExitOnSuspend";
      checkBoxExitOnSuspend.UseVisualStyleBackColor = true;
      checkBoxExitOnSuspend.CheckedChanged += new EventHandler(checkBoxExitOnSuspend_CheckedChanged);
      // IosInstrumentationControl
      AutoScaleMode = AutoScaleMode.Inherit;
      BackColor = SystemColors.Window;
      BackgroundImage = Images.TopBarBackground4000x40;
      resources.ApplyResources(this, "$this");
      Controls.Add(checkBoxExitOnSuspend);
      Controls.Add(labelPassword);
      Controls.Add(labelProvision);
      Controls.Add(buttonProvisionPath);
      Controls.Add(labelP12);
      Controls.Add(buttonBrowserP12Path);
      Controls.Add(textBoxP12Path);
      Controls.Add(textBoxPassword);
      Controls.Add(textBoxProvisionPath);
      Controls.Add(topLabel);
      Name = "IosInstrumentationControl";
      ((ISupportInitialize)errorProvider).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
