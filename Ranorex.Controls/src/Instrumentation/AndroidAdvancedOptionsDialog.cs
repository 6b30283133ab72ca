/*
 * Shows the Android instrumentation options in a fixed-size modal dialog and lets the user accept
 * or discard changes. The caller's options are cloned, so editing never touches the object it
 * passed in. When the form loads, options saved under a fixed settings key may replace that clone,
 * but only if they use custom signing and the user agrees. OK writes the current options back
 * under the same key before closing. The caller reads the result from the InstrumentApkOptions
 * property after the dialog returns.
 */
using System;
using System.Windows.Forms;
using Ranorex.Core.Config;
using Ranorex.Core.Remoting.RecordItems;

namespace Ranorex.Controls.Instrumentation
{
    using Form = System.Windows.Forms.Form;
    using Button = System.Windows.Forms.Button;
  public class AndroidAdvancedOptionsDialog : Form
  {
    /// <summary>
    /// Settings key shared by LoadOptions and SaveOptions, so only the most recently accepted
    /// options are stored.
    /// </summary>
    private static readonly string key = "AndroidAdvancedOptionsDialogSettings";
    private System.ComponentModel.IContainer components;
    private AndroidAdvancedOptionsControl androidAdvancedOptionsControl;
    private Button btnOk;
    private Button BtnCancel;

    public AndroidAdvancedOptionsDialog (InstrumentApkOptions instrumentApkOptions)
    {
      InitializeComponent ();

      // Cloning keeps the caller's object unchanged; the grid edits only this copy.
      InstrumentApkOptions = instrumentApkOptions.Clone ();
      androidAdvancedOptionsControl.SetProperties (InstrumentApkOptions);
      // Must run after InitializeComponent, because it reads the form width and the OK button's
      // position.
      FixControlDimensions ();

      // Restoring is tied to Load rather than done in the constructor, so the confirmation message
      // box appears only when the form is actually shown.
      Load += AndroidAdvancedOptionsDialog_Load;
    }

    /// <summary>
    /// Holds the clone, or the restored options if the user accepted them; after Cancel it can
    /// still contain unsaved edits, so callers check DialogResult before using it.
    /// </summary>
    public InstrumentApkOptions InstrumentApkOptions { get; private set; }

    private void AndroidAdvancedOptionsDialog_Load (object sender, EventArgs e)
    {
      LoadOptions ();
    }

    private void btnOk_Click (object sender, EventArgs e)
    {
      // Persisting happens only on OK, so a cancelled dialog leaves the stored settings unchanged.
      SaveOptions ();
      Close ();
      DialogResult = DialogResult.OK;
    }

    private void BtnCancel_Click (object sender, EventArgs e)
    {
      Close ();
      DialogResult = DialogResult.Cancel;
    }

    private void FixControlDimensions ()
    {
      androidAdvancedOptionsControl.AutoSize = false;
      androidAdvancedOptionsControl.Top = 0;
      androidAdvancedOptionsControl.Left = 0;
      androidAdvancedOptionsControl.Width = Width - 5;
      // The embedded control ends 5 pixels above the OK button, so the buttons stay visible below
      // the grid.
      androidAdvancedOptionsControl.Height = btnOk.Top - 5;

      // The grid is resized only after the parent control has its new size, because its size is
      // derived from the parent's Width and Height.
      androidAdvancedOptionsControl.FixPropertyGridDimensions ();
      androidAdvancedOptionsControl.Invalidate ();
    }

    //////////////////////////////////////////////////////////////////////////////////////////
    // PERSISTENCY
    //////////////////////////////////////////////////////////////////////////////////////////
    private void LoadOptions ()
    {
      // Returns null when nothing is stored under the key, and in that case the clone is kept.
      InstrumentApkOptions options = UIConfig.Instance.Load<InstrumentApkOptions> (key, null);
      if (options != null)
      {
        // Stored options are offered only when they use custom signing; the prompt names their
        // KeyAlias so the user can recognise the signing key.
        if (options.DoCustomSigning)
        {
          if (MessageBox.Show (String.Format (Localization.AndroidAdvancedOptionsRestoreKeyText1A, options.KeyAlias), Localization.AndroidAdvancedOptionsRestoreKeyHeader, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
          {
            // Replaces the whole object rather than merging, and the grid is rebound so it shows
            // the restored instance.
            InstrumentApkOptions = options;
            androidAdvancedOptionsControl.SetProperties (InstrumentApkOptions);
          }
        }
      }
    }

    private void SaveOptions ()
    {
      UIConfig.Instance.Save (key, InstrumentApkOptions);
    }

    protected override void Dispose (bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose ();
      }
      base.Dispose (disposing);
    }

    private void InitializeComponent ()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (AndroidAdvancedOptionsDialog));
      btnOk = new System.Windows.Forms.Button ();
      BtnCancel = new System.Windows.Forms.Button ();
      androidAdvancedOptionsControl = new AndroidAdvancedOptionsControl ();
      SuspendLayout ();
      // 
      // btnOk
      // 
      resources.ApplyResources (btnOk, "btnOk");
      btnOk.Name = "btnOk";
      btnOk.UseVisualStyleBackColor = true;
      btnOk.Click += btnOk_Click;
      // 
      // BtnCancel
      // 
      resources.ApplyResources (BtnCancel, "BtnCancel");
      BtnCancel.Name = "BtnCancel";
      BtnCancel.UseVisualStyleBackColor = true;
      BtnCancel.Click += BtnCancel_Click;
      // 
      // androidAdvancedOptionsControl
      // 
      resources.ApplyResources (androidAdvancedOptionsControl, "androidAdvancedOptionsControl");
      androidAdvancedOptionsControl.BackColor = System.Drawing.SystemColors.Window;
      androidAdvancedOptionsControl.BackgroundImage = Images.TopBarBackground4000x40;
      androidAdvancedOptionsControl.Name = "androidAdvancedOptionsControl";
      // 
      // $this
      // 
      resources.ApplyResources (this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = System.Drawing.SystemColors.Window;
      Controls.Add (BtnCancel);
      Controls.Add (btnOk);
      Controls.Add (androidAdvancedOptionsControl);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "AndroidAdvancedOptionsDialog";
      ShowIcon = false;
      ShowInTaskbar = false;
      ResumeLayout (false);
      PerformLayout ();
    }
  }
}
