using System;

namespace Ranorex.Plugin.WinForms.Mescius
{
	/// <summary>
	/// A cell and the value to write; the name "text" writes the cell's text.
	/// </summary>
	[Serializable]
	public class SetCellValueMethodArgs : MethodArgs
	{
		public SetCellValueMethodArgs()
		{
		}

		public SetCellValueMethodArgs(ScopeType scope, int rowIndex, int columnIndex, string name, object value)
			: base(scope, rowIndex, columnIndex)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; set; }
		public object Value { get; set; }
	}
}
