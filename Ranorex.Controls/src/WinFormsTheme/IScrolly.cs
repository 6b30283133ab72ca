namespace Ranorex.Controls.WinFormsTheme
{
	/// <summary>
	/// The themed scroll bars drawn over a control; told when the control has scrolled.
	/// </summary>
	public interface IScrolly
	{
		void NotifyScroll ();
	}
}
