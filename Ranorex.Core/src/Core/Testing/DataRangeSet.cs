using System;
using System.Collections.Generic;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Represents a set of <see cref="DataRange"/> instances. Provides methods to create <see cref="DataRangeSet"/> instances especially
    /// from string or array inputs.
    /// </summary>
    public class DataRangeSet : DataRange
    {
        internal const string XmlAttributeName = "datarangeset";

        static readonly int typeHashCode = typeof(DataRangeSet).GetHashCode();
        readonly List<DataRange> ranges = new List<DataRange>();

        /// <summary>
        /// Public constructor
        /// </summary>
        public DataRangeSet()
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="ranges">List of DataRange</param>
        public DataRangeSet(IList<DataRange> ranges)
        {
            this.ranges = new List<DataRange>(ranges);
        }

        /// <summary>
        /// Returns the list of <see cref="DataRange"/> contained in this DataRangeSet.
        /// </summary>
        public IList<DataRange> Ranges { get { return ranges; } }

        /// <summary>
        /// Returns the lowest index contained in the data set.
        /// </summary>
        public override int MinRange
        {
            get
            {
                // Find the lowest index in any data range
                int minIndex = int.MaxValue;
                foreach (var dr in ranges)
                {
                    minIndex = dr.MinRange < minIndex ? dr.MinRange : minIndex;
                }
                if (minIndex != int.MaxValue)
                {
                    return minIndex;
                }
                return FullRangeValue;
            }
            set { throw new NotSupportedException("Cannot set 'MinRange' of DataRangeSet because it is calculated from the data ranges contained in the set."); }
        }

        /// <summary>
        /// Returns the highest index contained in the data set.
        /// </summary>
        public override int MaxRange
        {
            get
            {
                // Find the highest index in any data range
                int maxIndex = int.MinValue;
                foreach (var dr in ranges)
                {
                    maxIndex = dr.MaxRange > maxIndex ? dr.MaxRange : maxIndex;
                }
                if (maxIndex != int.MinValue)
                {
                    return maxIndex;
                }
                return FullRangeValue;
            }
            set { throw new NotSupportedException("Cannot set 'MaxRange' of DataRangeSet because it is calculated from the data ranges contained in the set."); }
        }

        /// <summary>
        /// Tries to parse a given range set-string and returns the DataRangeSet created from the string.
        /// </summary>
        /// <param name="s">String</param>
        /// <returns>Data range set</returns>
        public static DataRangeSet TryParse(string s)
        {
            try
            {
                return ParseInternal(s);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Tries to create a <see cref="DataRangeSet"/> instance from a given array of indices. This <see cref="DataRangeSet"/> can then be used in
        /// <see cref="IDataRowIteration.Indices"/>. Do not throw any exception.
        /// </summary>
        /// <param name="indices">Array of indices from which a DataRangeSet will be created from</param>
        /// <returns>DataRangeSet instance if the indices are parsable, null otherwise</returns>
        public static DataRangeSet TryCreateFromIndices(int[] indices)
        {
            try
            {
                if (indices == null || indices.Length == 0)
                {
                    return null;
                }

                var array = new List<int>(indices);
                var res = new DataRangeSet();
                while (array.Count > 0)
                {
                    if (array.Count == 1)
                    {
                        res.Ranges.Add(new DataRange(array[0], array[0]));
                        break;
                    }

                    var range = new DataRange(array[0], array[0]);
                    for (var i = 1; i < array.Count; i++)
                    {
                        if (array[i] != array[i-1] + 1)
                        {
                            range.MaxRange = array[i-1];
                            array.RemoveRange(0, i);
                            res.Ranges.Add(range);
                            break;
                        }

                        if (i == array.Count - 1)
                        {
                            range.MaxRange = array[array.Count - 1];
                            array.Clear();
                            res.Ranges.Add(range);
                        }
                    }
                }

                return res;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Parses a given range set-string.
        /// </summary>
        /// <param name="s">String to be parsed.</param>
        /// <returns>The DataRangeSet represented by the given string.</returns>
        public static DataRangeSet Parse(string s)
        {
            return ParseInternal(s);
        }

        /// <summary>
        /// Checks for equality between two DataRangeSet instances.
        /// </summary>
        /// <param name="drs">Data range set that will be compared with this instance</param>
        /// <returns>True on success, false otherwise</returns>
        public bool Equals(DataRangeSet drs)
        {
            return EqualsInternal(drs);
        }

        /// <summary>
        /// Checks for equality between this and given object.
        /// </summary>
        /// <param name="obj">Object to be compared with.</param>
        /// <returns>True if objects are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            return EqualsInternal(obj as DataRangeSet);
        }

        /// <summary>
        /// Returns the hash code for this type. Every instance of this type will return this value.
        /// </summary>
        /// <returns>Type hash code.</returns>
        public override int GetHashCode()
        {
            return typeHashCode;
        }

        /// <summary>
        /// Creates a string representation of the range set.
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            var result = string.Empty;
            foreach (DataRange dr in ranges)
            {
                result += dr + RangeSeparator;
            }
            if (result.Length > 0)
            {
                result = result.Remove(result.Length - 1, 1);
            }
            return result;
        }

        /// <summary>
        /// Checks if the index is part of the data range set.
        /// </summary>
        /// <param name="index">Index to be checked</param>
        /// <returns>True if index is part of this data range set, false otherwise</returns>
        internal override bool Contains(int index)
        {
            foreach (DataRange dr in ranges)
            {
                if (dr.Contains(index))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Calculates the relative number of rows that would result on applying this data range set to a source data row collection.
        /// </summary>
        /// <param name="sourceRowCount">Number of rows in the source data row collection</param>
        /// <returns>Number of resulting rows</returns>
        internal override int CalcRowCount(int sourceRowCount)
        {
            int rowCount = 0;
            for (int i = 0; i < sourceRowCount; i++)
            {
                rowCount += (this.Contains(i) ? 1 : 0);
            }
            return rowCount;
        }

        private static DataRangeSet ParseInternal(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException(nameof(s), "The given range string was null.");
            }

            if (s.Trim().Length <= 0)
            {
                throw new ArgumentException("The given range string was empty.", "s");
            }

            var res = new DataRangeSet();
            var ranges = s.Split(new[] { RangeSeparator }, StringSplitOptions.None);

            if (ranges.Length == 0)
            {
                throw new ArgumentException("The given range set string didn't contain any ranges.");
            }

            foreach (var r in ranges)
            {
                var dr = DataRange.Parse(r);
                res.ranges.Add(dr);
            }

            return res;
        }

        #region Helper Methods

        private bool EqualsInternal(DataRangeSet drs)
        {
            if (drs == null)
            {
                return false;
            }

            if (Ranges.Count != drs.ranges.Count)
            {
                return false;
            }

            for (var i = 0; i < ranges.Count; i++)
            {
                if (!ranges[i].Equals(drs.ranges[i]))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
