/*
 * Wraps a checkbox whose image list shows one of two images for off and on. On every check change
 * it copies the state into the public `Checked` field, swaps the image and raises `EnableChanged`.
 */
using System;
using Util = Ranorex.Libs.Util;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls.Components.Controls
{
    internal class ImageCheckBoxControl : System.Windows.Forms.UserControl
    {
        public System.EventHandler EnableChanged;

        /// <summary>
        /// Written only from the inner checkbox's change handler; assigning it does not change the
        /// checkbox.
        /// </summary>
        public bool Checked; // The same functionality as of a normal check-box.

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox imageCheckBox;
        private System.Windows.Forms.ImageList checkBoxStatesImageList;

        public ImageCheckBoxControl()
        {
            InitializeComponent();
        }

        private void imageCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.Checked = this.imageCheckBox.Checked;
            // Index 1 holds the checked image and index 0 the unchecked one, in the order the
            // image list registers them.
            if(this.imageCheckBox.Checked == true)
            {
                imageCheckBox.ImageIndex = 1;
            }
            else
            {
                imageCheckBox.ImageIndex = 0;
            }
            // Late-bound call that invokes every subscribed handler, with this control as sender;
            // skipped when none subscribed.
            EnableChanged?.DynamicInvoke(this, EventArgs.Empty);
        }


        #region // Auto generated stuff
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageCheckBoxControl));
            this.imageCheckBox = new System.Windows.Forms.CheckBox();
            this.checkBoxStatesImageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageCheckBox
            // 
            resources.ApplyResources(this.imageCheckBox, "imageCheckBox");
            this.imageCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.imageCheckBox.FlatAppearance.BorderSize = 0;
            this.imageCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.imageCheckBox.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.imageCheckBox.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.imageCheckBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.imageCheckBox.ImageList = this.checkBoxStatesImageList;
            this.imageCheckBox.Name = "imageCheckBox";
            this.imageCheckBox.UseVisualStyleBackColor = false;
            this.imageCheckBox.CheckedChanged += new System.EventHandler(this.imageCheckBox_CheckedChanged);
            // 
            // checkBoxStatesImageList
            // 
            this.checkBoxStatesImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("checkBoxStatesImageList.ImageStream")));
            this.checkBoxStatesImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.checkBoxStatesImageList.Images.SetKeyName(0, "DT_Ranorex.Switch_Off.32x24.png");
            this.checkBoxStatesImageList.Images.SetKeyName(1, "DT_Ranorex.Switch_On.32x24.png");
            // 
            // ImageCheckBoxControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.imageCheckBox);

            this.Name = "ImageCheckBoxControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
