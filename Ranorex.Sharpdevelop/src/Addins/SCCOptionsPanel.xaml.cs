/*
 * Options page whose constructor builds the layout declared in XAML.
 */
using ICSharpCode.SharpDevelop.Gui;

namespace Ranorex.Addins
{
	public partial class SCCOptionsPanel : OptionPanel
	{
		public SCCOptionsPanel()
		{
			InitializeComponent();
		}
	}
}
