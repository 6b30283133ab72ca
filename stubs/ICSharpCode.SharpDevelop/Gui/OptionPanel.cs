// Stand-in of the IDE framework's option panel (ICSharpCode.SharpDevelop, not served): a WPF user control of the
// options dialog that loads and saves its options.
using System.Windows.Controls;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class OptionPanel : UserControl
    {
        public virtual void LoadOptions()
        {
        }

        public virtual bool SaveOptions()
        {
            return true;
        }
    }
}
