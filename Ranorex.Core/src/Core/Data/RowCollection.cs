using System;
using System.Collections;
using System.Collections.Generic;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Collection of single rows in a data table.
    /// </summary>
    public sealed class RowCollection : IList<Row>
    {
        private readonly IList<Row> rows;

        /// <summary>
        /// Initializes a new instance of the <see cref="RowCollection"/> class.
        /// </summary>
        /// <param name="columns">The columns.</param>
        public RowCollection(ColumnCollection columns) : this(columns, new List<Row>())
        {
        }

        private RowCollection(ColumnCollection columns, IList<Row> rows)
        {
            if (rows == null)
                throw new ArgumentNullException(nameof(rows));

            Columns = columns;
            this.rows = rows;
        }

        /// <summary>
        /// Gets the columns of this collection.
        /// </summary>
        public ColumnCollection Columns { get; private set; }

        /// <summary>
        /// Gets the number of rows in this collection.
        /// </summary>
        public int Count
        {
            get { return rows.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return rows.IsReadOnly; }
        }

        /// <summary>
        /// Gets or sets the <see cref="Row"/> at the specified index.
        /// </summary>
        /// <param name="index">The row index.</param>
        public Row this[int index]
        {
            get { return EnsureMinimumValuesLength(rows[index]); }
            set
            {
                OnInsert(value);
                rows[index] = value;
            }
        }

        /// <summary>
        /// Creates a copy of this collection.
        /// </summary>
        /// <param name="columns">The columns the copy shall belong to.</param>
        /// <returns>The copy.</returns>
        public RowCollection CreateCopy(ColumnCollection columns)
        {
            var creation = new RowCollection(columns);
            foreach (Row row in this)
            {
                creation.Add((string[])row.Values.Clone());
            }
            return creation;
        }

        /// <summary>
        /// Adds a row to the collection.
        /// </summary>
        /// <param name="row">The row to add.</param>
        public void Add(Row row)
        {
            OnInsert(row);
            rows.Add(row);
        }

        /// <summary>
        /// Adds a row to the collection.
        /// </summary>
        /// <param name="values">The row values to add.</param>
        public void Add(object[] values)
        {
            Add(new Row(values, this));
        }

        /// <summary>
        /// Adds a row to the collection.
        /// </summary>
        /// <param name="values">The row values to add.</param>
        [Obsolete("Use the function with the object[] parameter instead.")]
        public void Add(string[] values)
        {
            Add(new Row(values, this));
        }

        /// <summary>
        /// Determines whether the collection contains the specified row.
        /// </summary>
        public bool Contains(Row item)
        {
            return rows.Contains(item);
        }

        /// <summary>
        /// Returns the index of the specified row.
        /// </summary>
        public int IndexOf(Row item)
        {
            return rows.IndexOf(item);
        }

        /// <summary>
        /// Inserts a row at the specified index.
        /// </summary>
        public void Insert(int index, Row row)
        {
            OnInsert(row);
            rows.Insert(index, row);
        }

        /// <summary>
        /// Removes the specified row.
        /// </summary>
        public bool Remove(Row row)
        {
            return rows.Remove(row);
        }

        /// <summary>
        /// Removes the row at the specified index.
        /// </summary>
        public void RemoveAt(int index)
        {
            rows.RemoveAt(index);
        }

        /// <summary>
        /// Removes all rows.
        /// </summary>
        public void Clear()
        {
            rows.Clear();
        }

        /// <summary>
        /// Copies the rows to the specified array.
        /// </summary>
        public void CopyTo(Row[] array, int arrayIndex)
        {
            rows.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<Row> GetEnumerator()
        {
            foreach (Row row in rows)
            {
                yield return EnsureMinimumValuesLength(row);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static Row EnsureMinimumValuesLength(Row row)
        {
            row.EnsureMinimumValuesLength();
            return row;
        }

        private void OnInsert(Row row)
        {
            if (row == null)
                throw new ArgumentNullException(nameof(row));

            row.Owner = this;
        }
    }
}
