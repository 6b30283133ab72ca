/*
 * A fixed-size modal form that hosts IosInstrumentationControl around a clone of the caller's
 * options. OK closes the form only when the control reports valid input. On a user close with an
 * OK result, any certificate or profile warning is shown with OK/Cancel, and choosing Cancel keeps
 * the form open. Callers read IosOptions after an OK result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls.Instrumentation
{
    using Form = System.Windows.Forms.Form;
    using Button = System.Windows.Forms.Button;
  /// <summary>
  /// Ios instrumentation dialog class to select options.
  /// </summary>
  internal class IosInstrumentationDialog : Form
  {
    private IContainer components;
    private Button btnOk;
    private Button BtnCancel;
    private IosInstrumentationControl iosInstrumentationControl;

    /// <summary>
    /// Initializes a new instance of the <see cref="IosInstrumentationDialog"/> class.
    /// </summary>
    public IosInstrumentationDialog(IosOptions options)
    {
      InitializeComponent();
      // A clone is used because the control writes each keystroke into the bound object, so the
      // caller's options stay unchanged when the dialog is cancelled.
      IosOptions = options.Clone();
      iosInstrumentationControl.SetProperties(IosOptions);
    }

    /// <summary>
    /// Gets the iOS options.
    /// </summary>
    public IosOptions IosOptions
    {
      get;
      private set;
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      // The dialog stays open with no message box, and the control's error icon is the only
      // feedback.
      if(!iosInstrumentationControl.Valid)
        return;

      DialogResult = DialogResult.OK;
      Close();
    }

    private void BtnCancel_Click(object sender, EventArgs e)
    {
      Close();
      DialogResult = DialogResult.Cancel;
    }

    private void IosInstrumentationDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      // The warning applies only to closes that the user starts with DialogResult already OK, as
      // set by btnOk_Click.
      if(DialogResult == DialogResult.OK && e.CloseReason == CloseReason.UserClosing)
      {
        string message = iosInstrumentationControl.GetCertificateAndMobileProvisionWarningText();
        if(!string.IsNullOrEmpty(message))
        {
          if(MessageBox.Show(message, "Provisioning profile does not match", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
          {
            // Cancelling the close keeps the dialog open so the paths can be changed.
            e.Cancel = true;
          }
        }
      }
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
      var resources = new ComponentResourceManager(typeof(IosInstrumentationDialog));
      btnOk = new Button();
      BtnCancel = new Button();
      iosInstrumentationControl = new IosInstrumentationControl();
      SuspendLayout();
      // btnOk
      resources.ApplyResources(btnOk, "btnOk");
      btnOk.Name = "btnOk";
      btnOk.UseVisualStyleBackColor = true;
      btnOk.Click += new EventHandler(btnOk_Click);
      // BtnCancel
      resources.ApplyResources(BtnCancel, "BtnCancel");
      BtnCancel.Name = "BtnCancel";
      BtnCancel.UseVisualStyleBackColor = true;
      BtnCancel.Click += new EventHandler(BtnCancel_Click);
      // iosInstrumentationControl
      resources.ApplyResources(iosInstrumentationControl, "iosInstrumentationControl");
      iosInstrumentationControl.BackColor = SystemColors.Window;
      iosInstrumentationControl.BackgroundImage = Images.TopBarBackground4000x40;
      iosInstrumentationControl.Name = "iosInstrumentationControl";
      // IosInstrumentationDialog
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Dpi;
      BackColor = SystemColors.Window;
      Controls.Add(iosInstrumentationControl);
      Controls.Add(BtnCancel);
      Controls.Add(btnOk);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "IosInstrumentationDialog";
      ShowIcon = false;
      ShowInTaskbar = false;
      FormClosing += new FormClosingEventHandler(IosInstrumentationDialog_FormClosing);
      ResumeLayout(false);
    }
  }
}
