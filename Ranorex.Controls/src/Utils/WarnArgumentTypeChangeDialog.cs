/*
 * Confirmation dialog showing the system information icon. OK closes it with DialogResult.OK, and
 * Cancel relies on the DialogResult assigned in the designer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls.Utils
{
    public partial class WarnArgumentTypeChangeDialog : DontShowAgainDialog
    {
        public WarnArgumentTypeChangeDialog()
        {
            InitializeComponent();
            pictureBoxInfo.BackgroundImage = SystemIcons.Information.ToBitmap();
        }
        
        void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
