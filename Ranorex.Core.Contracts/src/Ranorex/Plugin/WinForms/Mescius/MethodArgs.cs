using System;

namespace Ranorex.Plugin.WinForms.Mescius
{
	/// <summary>
	/// Addresses a spread sheet cell for a remotely invoked grid method.
	/// </summary>
	[Serializable]
	public class MethodArgs
	{
		public MethodArgs()
		{
		}

		public MethodArgs(ScopeType scope, int rowIndex, int columnIndex)
		{
			Scope = scope;
			RowIndex = rowIndex;
			ColumnIndex = columnIndex;
		}

		public ScopeType Scope { get; set; }
		public int RowIndex { get; set; }
		public int ColumnIndex { get; set; }
	}
}
