namespace Ranorex.Controls.WinFormsTheme.Interfaces
{
	/// <summary>
	/// What a theme strategy did with a control.
	/// </summary>
	internal enum ThemeStratApplyResult
	{
		/// <summary>Not a control of the strategy; the next strategy is asked.</summary>
		None,
		/// <summary>Themed; no further strategy is asked, the manager's colors still apply.</summary>
		ExclusiveApplied,
		/// <summary>Themed with its children; the manager goes on as after ExclusiveApplied.</summary>
		Finished,
		/// <summary>Theming failed; the control is left as it is.</summary>
		Failed,
	}
}
