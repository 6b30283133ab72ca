// Stand-in of the IDE framework's WPF option panel base class (ICSharpCode.SharpDevelop, not served): the options
// dialog loads a panel's values when it opens and saves them on OK.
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
