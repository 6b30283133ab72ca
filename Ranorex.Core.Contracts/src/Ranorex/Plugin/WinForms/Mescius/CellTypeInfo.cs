using System;

namespace Ranorex.Plugin.WinForms.Mescius
{
	/// <summary>
	/// The cell type of a spread sheet cell, as a remotely invoked GetCellTypeInfo reports it.
	/// </summary>
	[Serializable]
	public class CellTypeInfo
	{
		public string TypeName { get; set; } = string.Empty;
		public string TypeFullName { get; set; } = string.Empty;
		public string EditTypeFullName { get; set; } = string.Empty;
		public string ValueTypeFullName { get; set; } = string.Empty;
	}
}
