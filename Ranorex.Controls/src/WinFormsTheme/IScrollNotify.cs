using System;

namespace Ranorex.Controls.WinFormsTheme
{
	/// <summary>
	/// A control that reports its own scrolling to the themed scroll bars.
	/// </summary>
	public interface IScrollNotify
	{
		event EventHandler Scrolled;
	}
}
