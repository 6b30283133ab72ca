using System.Windows.Forms;

namespace Ranorex.Controls
{
	using ComboBox = System.Windows.Forms.ComboBox;

	/// <summary>
	/// The combo box of the editors that bind a value to a variable; the mouse-wheel filter leaves it out of
	/// hover scrolling. Only what the built callers use.
	/// </summary>
	public class VarComboBox : ComboBox
	{
	}
}
