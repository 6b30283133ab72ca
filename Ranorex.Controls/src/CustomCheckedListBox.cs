using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// The checked list of the test-case dialog's report columns.
    /// </summary>
    public class CustomCheckedListBox : CheckedListBox
    {
    }
}
