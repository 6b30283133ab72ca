using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Libs;

namespace Ranorex.Core.Data
{
	/// <summary>
	/// This class provides access to a list of <see cref="Column">Columns</see>.
	/// </summary>
	public sealed class ColumnCollection : IList<Column>
	{
		/// <summary>
		/// Creates a new, non readonly collection of columns
		/// </summary>
		public ColumnCollection()
			: this(new List<Column>())
		{
		}

		private ColumnCollection(IList<Column> columns)
		{
			this.columns = columns;

			for (int i = 0; i < columns.Count; i++) {
				OnInsert(columns[i], i);
			}
		}

		private IList<Column> columns;

		/// <summary>
		/// Gets number of columns in this collection.
		/// </summary>
		public int Count
		{
			get { return columns.Count; }
		}

		/// <summary>
		/// If <c>true</c> the collection can not be modified.
		/// </summary>
		public bool IsReadOnly
		{
			get { return columns.IsReadOnly; }
		}

		/// <summary>
		/// Gets a <see cref="Column"/> by specifying a name.
		/// </summary>
		/// <param name="columnName">The column name.</param>
		/// <returns>The column with that name.</returns>
		/// <exception cref="KeyNotFoundException">If the name is not contained in the collection.</exception>
		public Column this[string columnName]
		{
			get
			{
				int index = IndexOf(columnName);
				if (index > -1) return this[index];
				throw new KeyNotFoundException("The ColumnHeader '" + columnName + "' does not exist.");
			}
		}

		/// <summary>
		/// Gets a <see cref="Column"/> by specifying an index.
		/// </summary>
		/// <param name="index">The column index.</param>
		/// <returns>The column at that index.</returns>
		public Column this[int index]
		{
			get
			{
				return columns[index];
			}
			set
			{
				OnInsert(value, index);
				columns[index] = value;
			}
		}

		/// <summary>
		/// Determines whether [contains] [the specified column name].
		/// </summary>
		/// <param name="columnName">Name of the column.</param>
		/// <returns>
		/// 	<c>true</c> if [contains] [the specified column name]; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(string columnName)
		{
			return IndexOf(columnName) > -1;
		}

		/// <summary>
		/// Returns the index for the column with the given name.
		/// </summary>
		/// <param name="columnName">Name of the column.</param>
		/// <returns>
		/// The index is known, or <c>-1</c> if the name is not known.
		/// </returns>
		public int IndexOf(string columnName)
		{
			for (int i = 0; i < columns.Count; i++) {
				if (columns[i].Name == columnName) return i;
			}
			return -1;
		}

		/// <summary>
		/// Makes this collection read-only.
		/// </summary>
		public void MakeReadOnly()
		{
			if (IsReadOnly) return;
			columns = new ReadOnlyListWrapper<Column>(columns);
		}

		/// <summary>
		/// Creates a copy of this column collection.
		/// </summary>
		/// <returns>The copy.</returns>
		public ColumnCollection CreateCopy()
		{
			var clone = new ColumnCollection();
			foreach (var col in this) clone.Add(new Column(col.Name));
			return clone;
		}

		#region Interface Implementations

		public void Add(Column column)
		{
			OnInsert(column, columns.Count);
			columns.Add(column);
		}

		public bool Contains(Column item)
		{
			return columns.Contains(item);
		}

		public int IndexOf(Column item)
		{
			return columns.IndexOf(item);
		}

		public void Insert(int index, Column column)
		{
			OnInsert(column, index);
			columns.Insert(index, column);
		}

		public bool Remove(Column column)
		{
			return columns.Remove(column);
		}

		public void RemoveAt(int index)
		{
			columns.RemoveAt(index);
		}

		public void Clear()
		{
			columns.Clear();
		}

		public void CopyTo(Column[] array, int arrayIndex)
		{
			columns.CopyTo(array, arrayIndex);
		}

		public IEnumerator<Column> GetEnumerator()
		{
			return columns.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		void OnInsert(Column column, int index)
		{
			if (column == null) throw new ArgumentNullException("column");
			var idx = IndexOf(column.Name);
			if (idx > -1 && idx != index) {
				throw new ArgumentException("There are two or more columns with the same name '" + column.Name + "' in this data source. Please make sure each value in the first row (header) is unique.");
			}
			column.Owner = this;
		}
	}
}
