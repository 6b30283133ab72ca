using System;
using System.Collections.Generic;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Data Range
    /// </summary>
    public class DataRange
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="minRange">Starting index</param>
        /// <param name="maxRange">Ending index</param>
        public DataRange(int minRange, int maxRange)
        {
            if(maxRange < minRange)
            {
                throw new ArgumentException("Data range was initialized with a range where the end is before the start.");
            }
            if((minRange < 0 && maxRange >= 0) ||
               (maxRange < 0 && minRange >= 0))
            {
                throw new ArgumentException("Data range start or end was less than '0' while the other was greater or equal to '0'.");
            }
            if(minRange < -1 || maxRange < -1)
            {
                throw new ArgumentException("Data range start or end was less than '-1'. Data ranges cannot contain negative values. The only excption is the data range (-1, -1) that specifies the full data range.");
            }
            if(minRange > AbsoluteRangeMaximum || maxRange > AbsoluteRangeMaximum)
            {
                throw new ArgumentException("Data range start or end was out of range. Allowed values are within '-1' and 'MaxInt -1'.");
            }
            MinRange = minRange;
            MaxRange = maxRange;
        }

        /// <summary>
        /// Construct without initializing the range.
        /// </summary>
        protected DataRange()
        {
            //All properties invalid/not set
        }

        static readonly int typeHashCode = typeof(DataRange).GetHashCode();

        internal static readonly DataRange FullRangeInstance = new DataRange(FullRangeValue, FullRangeValue);

        /// <summary>
        /// Returns a data range object that represents the full range.
        /// </summary>
        public static DataRange FullRange { get { return FullRangeInstance; } }

        /// <summary>
        /// Lowest index of the range.
        /// </summary>
        public virtual int MinRange { get; set; }

        /// <summary>
        /// Highest index of the range.
        /// </summary>
        public virtual int MaxRange { get; set; }

        internal const int FullRangeValue = -1;

        internal const string RangeSeparator = ",";
        internal const string RangeSpecifier = "-";

        internal const int AbsoluteRangeMinimum = 0;
        internal const int AbsoluteRangeMaximum = int.MaxValue - 1;


        /// <summary>
        /// Tries to parse a given range string and returns the DataRange created from the string.
        /// Does not throw an exception in case the given string parameter is not valid, so that the return value may be null.
        /// </summary>
        /// <param name="s">String to tries to pare a given range from</param>
        /// <returns>DataRange parsed from a given string</returns>
        public static DataRange TryParse(string s)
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
        /// Tries to create a <see cref="DataRange"/> instance from a given array of indices. This <see cref="DataRange"/> can then be used in
        /// <see cref="IDataRowIteration.Indices"/>. Do not throw any exception.
        /// </summary>
        /// <param name="indices">Array of indices from which a DataRange will be created from</param>
        /// <returns>DataRange instance if the indices are contiguous, null otherwise</returns>
        public static DataRange TryCreateFromIndices(int[] indices)
        {
            try
            {
                if (indices == null || indices.Length < 1)
                {
                    return null;
                }

                var orderList = new List<int>(indices);
                orderList.Sort();

                for (var i = 1; i < orderList.Count; i++)
                {
                    if (orderList[i] != orderList[i - 1] + 1)
                    {
                        return null;
                    }
                }

                return new DataRange(orderList[0], orderList[orderList.Count - 1]);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Parses a given range string.
        /// </summary>
        /// <param name="s">The string to be parsed.</param>
        /// <returns>The DataRange represented by the given string.</returns>
        public static DataRange Parse(string s)
        {
            return ParseInternal(s);
        }

        /// <summary>
        /// Checks for equality between two DataRange instances.
        /// </summary>
        /// <param name="range">Data range that will be compared with this instance</param>
        /// <returns>True on success, false otherwise</returns>
        public bool Equals(DataRange range)
        {
            return this.EqualsInternal(range);
        }

        /// <summary>
        /// Converts the current DataRange to string
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            if(MinRange != MaxRange)
            {
                return (MinRange + 1) + RangeSpecifier + (MaxRange + 1);
            }
            return (MinRange + 1).ToString();
        }

        /// <summary>
        /// Checks for equality between this and given object.
        /// </summary>
        /// <param name="obj">Object to be compared with.</param>
        /// <returns>True if objects are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            return EqualsInternal(obj as DataRange);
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
        /// Checks if the index is part of the data range.
        /// </summary>
        /// <param name="index">Index to be checked</param>
        /// <returns>True if index is part of this data range, false otherwise</returns>
        internal virtual bool Contains(int index)
        {
            return index >= MinRange && index <= MaxRange;
        }

        /// <summary>
        /// Calculates the relative number of rows that would result on applying this data range to a source data row collection.
        /// </summary>
        /// <param name="sourceRowCount">Number of rows in the source data row collection</param>
        /// <returns>Number of resulting rows</returns>
        internal virtual int CalcRowCount(int sourceRowCount)
        {
            return Math.Min(sourceRowCount, MaxRange + 1) - MinRange;
        }

        private static DataRange ParseInternal(string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s", "The specified range string was null.");
        }
            if (s.Trim().Length <= 0)
            {
                throw new ArgumentException("The specified range string was empty.");
            }

            string[] ranges = s.Split(new[] { RangeSeparator }, StringSplitOptions.None);

            if (ranges.Length > 1)
            {
                throw new ArgumentException("The specified range string contains more than one range.");
            }

            string[] rangeBounds = ranges[0].Split(new[] { RangeSpecifier }, StringSplitOptions.None);

            if (rangeBounds.Length == 1 && ranges[0].IndexOf(RangeSpecifier) < 0)
            {   // - means "to" !
                int val;
                if (!int.TryParse(rangeBounds[0], out val))
                {
                    throw CreateInvalidFormatArgumentException(rangeBounds[0]);
                }
                val--;
                return new DataRange(val, val);
            }
            if (rangeBounds.Length == 2)
            {
                int minRange, maxRange;

                bool success1 = int.TryParse(rangeBounds[0], out minRange);
                bool success2 = int.TryParse(rangeBounds[1], out maxRange);

                // Indices are zero-based, but shown one-based in UI and should be entered one-based as well.
                minRange--;
                maxRange--;

                if (!success1 || !success2)
                {
                    throw CreateInvalidFormatArgumentException(ranges[0]);
                }
                return new DataRange(minRange, maxRange);
            }
            throw CreateInvalidFormatArgumentException(ranges[0]);
        }

        private static ArgumentException CreateInvalidFormatArgumentException(string range)
        {
            return new ArgumentException("The range '" + range + "' is not a valid range with format 'NUM' or 'NUM" + RangeSpecifier + "NUM'.");
        }

        #region Helper Methods

        private bool EqualsInternal(DataRange dr)
        {
            if (dr == null)
            {
                return false;
            }

            return MinRange == dr.MinRange && MaxRange == dr.MaxRange;
        }

        #endregion
    }
}
