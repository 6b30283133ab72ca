using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// A single row in a data table.
    /// </summary>
    public sealed class Row
    {
        private object[] values;
        private RowCollection owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="Row"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="owner">The row collection the new instance belongs to.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="values"/> is <c>null</c>.
        /// </exception>
        public Row(object[] values, RowCollection owner)
        {
            this.values = values.CheckNotNull(nameof(values));
            Owner = owner;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Row"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="values"/> is <c>null</c>.
        /// </exception>
        public Row(object[] values) : this(values, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Row"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="values"/> is <c>null</c>.
        /// </exception>
        [Obsolete("Use the constructor with object[] parameter instead.")]
        public Row(string[] values) : this(values, null)
        {
        }

        /// <summary>
        /// Gets the values of this row.
        /// </summary>
        public string[] Values
        {
            get
            {
                string[] strings = values as string[];
                if (strings != null)
                    return strings;

                values = values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))
                    .ToArray();
                return (string[])values;
            }
            private set
            {
                values = value;
                EnsureMinimumValuesLength();
            }
        }

        /// <summary>
        /// Gets or sets the row collection this instance is placed in.
        /// </summary>
        public RowCollection Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                EnsureMinimumValuesLength();
            }
        }

        /// <summary>
        /// Gets or sets the value of the cell with the specified index.
        /// </summary>
        /// <param name="index">The index of the cell to get or set.</param>
        /// <value>
        /// The value of the cell with the specified index.
        /// If a <c>null</c> string is set as new value, it will be replaced by
        /// an empty string automatically.
        /// </value>
        /// <remarks>
        /// Since this method only returns and sets string values, the value will be
        /// automatically converted prior to the operation.
        /// The <see cref="CultureInfo.InvariantCulture"/> is used to convert the value. If you need a
        /// different culture, use the <see cref="Values"/> property to get or set
        /// the values directly.
        /// </remarks>
        public string this[int index]
        {
            get { return Values[index]; }
            set
            {
                values[index] = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the value of the cell with the specified column name.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <value>
        /// The value of the column with the specified name.
        /// If a <c>null</c> string is set as new value, it will be replaced by
        /// an empty string automatically.
        /// </value>
        /// <remarks>
        /// Since this method only returns and sets string values, the value will be
        /// automatically converted prior to the operation.
        /// The <see cref="CultureInfo.InvariantCulture"/> is used to convert the value. If you need a
        /// different culture, use the <see cref="Values"/> property to get or set
        /// the values directly.
        /// </remarks>
        public string this[string columnName]
        {
            get { return Values[GetColIndex(columnName)]; }
            set { Values[GetColIndex(columnName)] = value ?? string.Empty; }
        }

        /// <summary>
        /// Converts this row to a dictionary that maps from column name to
        /// corresponding value in this row.
        /// </summary>
        /// <returns>The dictionary.</returns>
        public IDictionary<string, string> ToDictionary()
        {
            if (owner == null || owner.Columns == null)
                return new Dictionary<string, string>(0);

            return owner.Columns.ToDictionary(col => col.Name, col => this[col.Name]);
        }

        internal void EnsureMinimumValuesLength()
        {
            if (owner == null || owner.Columns == null)
                return;

            EnsureMinimumValuesLength(owner.Columns.Count);
        }

        internal void EnsureMinimumValuesLength(int minLength)
        {
            var valuesLength = values.Length;
            if (valuesLength >= minLength)
                return;

            Array.Resize(ref values, minLength);
            for (int i = valuesLength; i < minLength; i++)
            {
                if (values[i] == null)
                    values[i] = string.Empty;
            }
        }

        private int GetColIndex(string columnName)
        {
            if (owner == null || owner.Columns == null)
                throw new ArgumentException("The row is not bound to a data table.");

            return Owner.Columns[columnName].Index;
        }
    }
}
