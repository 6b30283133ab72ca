using System;

namespace Ranorex.Plugin.WinForms.Mescius
{
	/// <summary>
	/// A cell and the row and column panes of the view it is measured in.
	/// </summary>
	[Serializable]
	public class GetCellRectangleMethodArgs : MethodArgs
	{
		public GetCellRectangleMethodArgs()
		{
		}

		public GetCellRectangleMethodArgs(ScopeType scope, int rowIndex, int columnIndex, int activeRowPane, int activeColumnPane)
			: base(scope, rowIndex, columnIndex)
		{
			ActiveRowPane = activeRowPane;
			ActiveColumnPane = activeColumnPane;
		}

		public int ActiveRowPane { get; set; }
		public int ActiveColumnPane { get; set; }
	}
}
