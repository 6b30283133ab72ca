using System.Collections.Generic;
using sio = System.Windows.Forms.ListViewItem.ListViewSubItem;
namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// Holds automatically initialized/typed cells indexed by a type-hint for the Cells property.
	/// Null-represented cells
	/// </summary>
	internal class RecordItemCells
	{
		const string Only6CellsAssertionWarning = "Only 6 cells are allowed to customize in RecorderActionTable";
		const string nullTag = "null";
		readonly List<sio> cellList = new List<sio>()
											{
												new sio(){Tag=nullTag},
												new sio(){Tag=nullTag},
												new sio(){Tag=nullTag},
												new sio(){Tag=nullTag},
												new sio(){Tag=nullTag},
												new sio(){Tag=nullTag}
											};
		/// <summary>
		/// If no custom Action Column Value defined it's Null.
		/// Tag member is walkaround to denote Null-cell items, because one could not specify Null unto members of static types.
		/// </summary>
		public sio FreeCell0
		{
			get { return cellList[0]; }
			set { cellList[0] = value; }
		}
		/// <summary>
		/// If no custom Action Column Value defined it's Null.
		/// Tag member is walkaround to denote Null-cell items, because one could not specify Null unto members of static types.
		/// </summary>
		public sio FreeCell1
		{
			get { return cellList[1]; }
			set { cellList[1] = value; }
		}
		/// <summary>
		/// If no custom Action Column Value defined it's Null.
		/// Tag member is walkaround to denote Null-cell items, because one could not specify Null unto members of static types.
		/// </summary>
		public sio FreeCell2
		{
			get { return cellList[2]; }
			set { cellList[2] = value; }
		}
		/// <summary>
		/// If no custom Action Column Value defined it's Null.
		/// Tag member is walkaround to denote Null-cell items, because one could not specify Null unto members of static types.
		/// </summary>
		public sio FreeCell3
		{
			get { return cellList[3]; }
			set { cellList[3] = value; }
		}
		/// <summary>
		/// If no custom Action Column Value defined it's Null.
		/// Tag member is walkaround to denote Null-cell items, because one could not specify Null unto members of static types.
		/// </summary>
		public sio FreeCell4
		{
			get { return cellList[4]; }
			set { cellList[4] = value; }
		}
		/// <summary>
		/// If no custom Action Column Value defined it's Null.
		/// Tag member is walkaround to denote Null-cell items, because one could not specify Null unto members of static types.
		/// </summary>
		public sio FreeCell5
		{
			get { return cellList[5]; }
			set { cellList[5] = value; }
		}
		/// <summary>
		/// Count Cell property. Because there could be maximum 6 cells, only the first Count cells should be drawn.
		/// </summary>
		public int Count
		{
			get { return cellList.Count; }
		}
		/// <summary>
		/// Inserts one cell to cellsList insert at the position specified by parameters.
		/// </summary>
		/// <param name="position">Position where to insert new value.</param>
		/// <param name="newValue">Value to insert.</param>
		/// <param name="moveOthers">Whether to shift others one place to right or not.</param>
		public void InsertCellAtPosition(int position, sio newValue, bool moveOthers = true)
		{
			var oldList = new List<sio>(cellList);
			if (moveOthers)
			{
				cellList[position] = newValue;
				for (int i = position + 1; i < cellList.Count; i++)
				{
					cellList[i] = oldList[i - 1];
				}
			}
			else
			{
				cellList[position] = newValue;
			}
		}
		/// <summary>
		/// Get one cell and regardless if set to Null, it returns cell item.
		/// </summary>
		/// <param name="i">Which to get</param>
		/// <returns>Selected cell item as <see cref="System.Windows.Forms.ListViewItem.ListViewSubItem"/></returns>
		internal sio GetCellAtPosition(int i)
		{
			return cellList[i];
		}
		/// <summary>
		/// Get one cell and if the current cell is set to Null, it returns null.
		/// </summary>
		/// <param name="i">Which cell to get.</param>
		/// <returns><see cref="System.Windows.Forms.ListViewItem.ListViewSubItem"/> of selected cell or null if it is assigned to Null</returns>
		internal sio GetCellOrNullAtPosition(int i)
		{
			var value = cellList[i];
			return (string)value.Tag == nullTag ? null : value;
		}
	}
}
