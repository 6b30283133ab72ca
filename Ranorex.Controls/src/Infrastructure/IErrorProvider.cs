using System;
using System.Windows.Forms;

namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// Shows errors to the user.
    /// </summary>
    internal interface IErrorProvider
    {
        DialogResult ShowError(Exception exc, MessageBoxButtons actions = MessageBoxButtons.OK);

        DialogResult ShowError(string msg, string caption, string details = null, MessageBoxButtons actions = MessageBoxButtons.OK);
    }
}
