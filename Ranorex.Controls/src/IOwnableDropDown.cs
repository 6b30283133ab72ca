using System.Windows.Forms;

namespace Ranorex.Controls
{
	/// <summary>
	/// A control shown in the drop-down of a <see cref="ComboBoxExt"/>, which owns it.
	/// </summary>
	public interface IOwnableDropDown
	{
		Control OwnerControl { get; set; }

		/// <summary>
		/// The owner's text, handed to the drop-down while no variable is selected.
		/// </summary>
		string CurrentValue { get; set; }

		/// <summary>
		/// Called when the drop-down closes.
		/// </summary>
		void OnClosing();
	}
}
