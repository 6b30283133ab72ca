namespace Ranorex.Plugin.WinForms
{
	/// <summary>
	/// The scroll bar of a window, valued as the native scroll bar constants (SB_HORZ, SB_VERT).
	/// </summary>
	internal enum ScrollBarObject
	{
		Horizontal = 0,
		Vertical = 1
	}
}
