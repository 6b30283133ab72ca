/*
 * Hosts a property grid for editing Android APK instrumentation options below a top label, and
 * adjusts the grid after the designer has built it. The constructor runs InitializeComponent
 * first, because the three later steps read the grid's size and its inner child controls. Those
 * steps resize the grid, swap the toolbar icons, and overlay the grid's description area with a
 * read-only rich text box. The owning dialog passes the options object in through SetProperties
 * and calls FixPropertyGridDimensions again after it resizes this control.
 */
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Remoting.RecordItems;

namespace Ranorex.Controls.Instrumentation
{
  public class AndroidAdvancedOptionsControl : UserControl
  {
    private System.ComponentModel.IContainer components;
    private Label topLabel;
    private PropertyGrid propertyGridAdvancedOptions;

    public AndroidAdvancedOptionsControl ()
    {
      InitializeComponent ();

      FixPropertyGridDimensions ();
      ApplyImageResourcesToToolStrip ();
      ModifyDescriptionToRichText ();
    }

    /// <summary>
    /// Public so a parent can call it again after changing this control's size; the grid keeps its
    /// Top, spans the width less 10 pixels, and reaches the bottom edge.
    /// </summary>
    public void FixPropertyGridDimensions ()
    {
      propertyGridAdvancedOptions.Width = Width - 10;
      propertyGridAdvancedOptions.Height = Height - propertyGridAdvancedOptions.Top;
    }

    /// <summary>
    /// The grid edits the passed object in place, so whoever holds the same instance sees every
    /// change.
    /// </summary>
    internal void SetProperties (InstrumentApkOptions instrumentApkOptions)
    {
      propertyGridAdvancedOptions.SelectedObject = instrumentApkOptions;
    }

    private void ApplyImageResourcesToToolStrip ()
    {
      // Only the grid's ToolStrip child is changed; ImageList slots 0, 1 and 3 are replaced and
      // slot 2 keeps its existing image.
      foreach (var control in propertyGridAdvancedOptions.Controls)
      {
        if (control is ToolStrip toolStrip)
        {
          toolStrip.ImageList.ColorDepth = ColorDepth.Depth32Bit;
          toolStrip.ImageList.Images[0] = (Image) Images.Propertypad_Alphabet16;
          toolStrip.ImageList.Images[1] = (Image) Images.Propertypad_Categorized16;
          toolStrip.ImageList.Images[3] = (Image) Images.Propertypad_Pages16;
        }
      }
    }

    /// <summary>
    /// Relies on the grid's child order: child 0 is taken as the grid view and that view's child 1
    /// as the description area.
    /// </summary>
    private void ModifyDescriptionToRichText ()
    {
      var propertyGridView = propertyGridAdvancedOptions.Controls[0];
      var descriptionControl = propertyGridView.Controls[1];

      var tb = new RichTextBox
      {
        Multiline = true,
        WordWrap = true,
        ReadOnly = true,
        BorderStyle = BorderStyle.None
      };

      propertyGridView.Controls.Add (tb);
      // Child index 0 puts the rich text box at the front of the z-order, so it is drawn over the
      // description area it mirrors.
      propertyGridView.Controls.SetChildIndex (tb, 0);
      // These handlers copy text, size and location on every change, so the overlay keeps
      // following the description area as the grid lays itself out.
      descriptionControl.TextChanged += (sender, e) => tb.Text = descriptionControl.Text;
      descriptionControl.SizeChanged += (sender, e) => tb.Size = descriptionControl.Size;
      descriptionControl.LocationChanged += (sender, e) => tb.Location = descriptionControl.Location;
      tb.LinkClicked += (sender, e) =>
      {
        // With UseShellExecute set, the clicked link text is opened by the shell's default handler
        // for it.
        System.Diagnostics.Process.Start (new System.Diagnostics.ProcessStartInfo (e.LinkText)
        {
          UseShellExecute = true
        });
      };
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (AndroidAdvancedOptionsControl));
      topLabel = new System.Windows.Forms.Label ();
      propertyGridAdvancedOptions = new System.Windows.Forms.PropertyGrid ();
      SuspendLayout ();
      // 
      // topLabel
      // 
      resources.ApplyResources (topLabel, "topLabel");
      topLabel.BackColor = System.Drawing.Color.Transparent;
      topLabel.ForeColor = System.Drawing.SystemColors.ControlText;
      topLabel.Image = Images.Settings_DefaultBright16;
      topLabel.Name = "topLabel";
      // 
      // propertyGridAdvancedOptions
      // 
      resources.ApplyResources (propertyGridAdvancedOptions, "propertyGridAdvancedOptions");
      propertyGridAdvancedOptions.BackColor = System.Drawing.SystemColors.Window;
      propertyGridAdvancedOptions.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
      propertyGridAdvancedOptions.Name = "propertyGridAdvancedOptions";
      // 
      // $this
      // 
      resources.ApplyResources (this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = System.Drawing.SystemColors.Window;
      BackgroundImage = Images.TopBarBackground4000x40;
      Controls.Add (propertyGridAdvancedOptions);
      Controls.Add (topLabel);
      Name = "AndroidAdvancedOptionsControl";
      ResumeLayout (false);
      PerformLayout ();
    }
  }
}
