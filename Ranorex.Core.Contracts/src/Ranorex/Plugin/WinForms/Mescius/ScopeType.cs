namespace Ranorex.Plugin.WinForms.Mescius
{
	/// <summary>
	/// The part of a spread sheet a cell belongs to.
	/// </summary>
	public enum ScopeType
	{
		Data,
		ColumnHeader,
		ColumnFooter,
		RowHeader
	}
}
