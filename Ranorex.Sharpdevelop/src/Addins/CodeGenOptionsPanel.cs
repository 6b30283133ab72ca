using ICSharpCode.SharpDevelop.Gui;
namespace Ranorex.Addins;

/// <summary>
/// Interaction logic for CodeGenOptionsPanel.xaml
/// </summary>
public partial class CodeGenOptionsPanel : OptionPanel
{
	public CodeGenOptionsPanel()
	{
		InitializeComponent();
	}
}
