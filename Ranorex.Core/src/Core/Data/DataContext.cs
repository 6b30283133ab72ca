using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ranorex.Libs;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Test context holds regular and special string list.
    /// </summary>
    public class DataContext : IDataContextInternal, IDataContext
    {
        private static readonly Logger logger = LoggerFactory.Get();

        private readonly IndexedDictionary<string, string> contextParameters;
        private readonly IndexedDictionary<string, string> contextParameterMasks;

        private Row currentRow;
        private DataCache source;
        private Testing.DataRangeEnumerator rangeEnumerator;

        /// <summary>
        /// Whether the range was modified using the user API.
        /// </summary>
        internal bool ModifiedViaUserApi { get; private set; }

        /// <summary>
        /// The user data range.
        /// </summary>
        internal Testing.DataRange UserRange { get; private set; }

        /// <summary>
        /// Create a new data context.
        /// </summary>
        /// <param name="source">The data cache.</param>
        /// <param name="parent">The parent data context.</param>
        public DataContext(DataCache source, DataContext parent)
        {
            rangeEnumerator = new Testing.DataRangeEnumerator(Testing.DataRange.FullRange);
            Parent = parent;
            Source = source;
            contextParameters = new IndexedDictionary<string, string>();
            contextParameterMasks = new IndexedDictionary<string, string>();
        }

        /// <summary>
        /// Get or set the data cache.
        /// </summary>
        /// <remarks>
        /// When a new <see cref="DataCache" /> is set, a check is performed to make sure it is
        /// not the same instance as the <see cref="DataCache" /> of the parent context(s).
        /// </remarks>
        /// <exception cref="ArgumentException">
        /// The new <see cref="DataCache" /> has the same data
        /// connector name as the <see cref="DataCache" /> of the parent context(s).
        /// </exception>
        public DataCache Source
        {
            get { return source; }
            set
            {
                CheckParentNames(this, value);

                if (source != null && source != value)
                {
                    source.Dispose();
                }

                source = value;

                Reset(false);
            }
        }

        /// <summary>
        /// Get the parent test context.
        /// </summary>
        public DataContext Parent { get; internal set; }

        /// <summary>
        /// Get the current data row.
        /// </summary>
        public Row CurrentRow
        {
            get { return currentRow; }
        }

        /// <summary>
        /// Gets the current data row index.
        /// </summary>
        public int CurrentRowIndex
        {
            get { return rangeEnumerator.Value + 1; }
        }

        /// <summary>
        /// Get custom context variables.
        /// </summary>
        public IndexedDictionary<string, string> Parameters
        {
            get { return contextParameters; }
        }

        /// <summary>
        /// Get a dictionary of custom parameter masks.
        /// </summary>
        public IndexedDictionary<string, string> ParameterMasks
        {
            get { return contextParameterMasks; }
        }

        /// <summary>
        /// Gets a list of all available data columns names (depending on the whole data context hierarchy).
        /// </summary>
        public IList<DataConnectorBindingInfo> AvailableDataColumnNames
        {
            get
            {
                var availDataColumnNames = new List<DataConnectorBindingInfo>();

                var lineageContexts = GetLineageContextsWithSources((IDataContextInternal) this);
                if (lineageContexts.Count == 0)
                {
                    // No context in the lineage has a source.
                    logger.Debug(() =>
                        "AvailableDataColumnNames: no context in this lineage has a Source; returning 0 columns.");
                }

                foreach (var context in lineageContexts)
                {
                    try
                    {
                        ColumnCollection cols = null;

                        if (context.Source.ColumnsLoaded || !context.Source.HasAnyCachedColumns)
                        {
                            cols = context.Source.Columns;
                        }
                        else
                        {
                            context.Source.GetLastKnownColumnsAndRowCount(out cols, out var _);
                        }

                        logger.Debug(() =>
                            $"AvailableDataColumnNames: connector [{context.Source.Connector?.Name ?? "<null>"}] ColumnsLoaded={context.Source.ColumnsLoaded}, HasAnyCachedColumns={context.Source.HasAnyCachedColumns}, Loaded={context.Source.Loaded}, columns={(cols == null ? "null" : cols.Count.ToString())}.");

                        if (cols != null)
                        {
                            foreach (var column in cols)
                            {
                                var b = new DataConnectorBindingInfo(column.Name,
                                    (CaseInsensitiveString)context.Source.Connector.Id.ToString(),
                                    this);
                                availDataColumnNames.Add(b);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(() => $"Error while getting available data column names: {ex}");
                        throw;
                    }
                }

                return availDataColumnNames;
            }
        }

        /// <summary>
        /// Gets the current effective row (which includes all columns)
        /// </summary>
        public Row EffectiveRow
        {
            get
            {
                var values = new List<string>();

                foreach (var dataContext in GetLineageContextsWithSources((IDataContextInternal) this).OfType<DataContext>())
                {
                    var currentRow = dataContext.currentRow;
                    if (currentRow == null)
                    {
                        return null;
                    }

                    values.AddRange(currentRow.Values);
                }

                return new Row(values.ToArray());
            }
        }

        /// <summary>
        /// Gets the current data row data in dictionary format .
        /// </summary>
        /// <remarks>
        /// The values of masked columns get masked.
        /// </remarks>
        internal IDictionary<string, string> CurrentMaskedRowData
        {
            get
            {
                var row = new Dictionary<string, string>();
                if (source != null && currentRow != null)
                {
                    var maskedColumns = source.Connector.MaskedColumnNames;
                    foreach (var currentRowValue in currentRow.ToDictionary())
                    {
                        if (maskedColumns.Contains(currentRowValue.Key))
                        {
                            row[currentRowValue.Key] = StringTools2.MaskString(currentRowValue.Value);
                        }
                        else
                        {
                            row[currentRowValue.Key] = currentRowValue.Value;
                        }
                    }
                }

                return row;
            }
        }

        /// <summary>
        /// Gets the current label column row data.
        /// </summary>
        internal string CurrentLabelRowData
        {
            get
            {
                var currentLabelRow = string.Empty;
                if (source != null && currentRow != null &&
                    !string.IsNullOrWhiteSpace(source.Connector.LabelColumnName))
                {
                    try
                    {
                        currentLabelRow = currentRow[source.Connector.LabelColumnName];
                    }
                    catch
                    {
                    }
                }

                return currentLabelRow;
            }
        }

        /// <summary>
        /// Performs a lookup in the context tree. See <see cref="Get(IDataBindingInfo)" /> for more information.
        /// </summary>
        /// <param name="variableName">The key to lookup in the tree.</param>
        /// <returns>Returns the value or an empty string if not found.</returns>
        public string this[string variableName]
        {
            get { return Get(variableName); }
        }

        /// <summary>
        /// Removes data within the cache.
        /// </summary>
        /// <remarks>
        /// Could be used to free some memory or get data reloaded the next time it is accessed.
        /// </remarks>
        public void Reset()
        {
            Reset(true);
        }

        /// <summary>
        /// Removes data within the cache.
        /// </summary>
        /// <param name="withAncestors">Removes data within the ancestors cache also.</param>
        /// <remarks>
        /// Could be used to free some memory or get data reloaded the next time it is accessed.
        /// </remarks>
        public void Reset(bool withAncestors)
        {
            rangeEnumerator.Reset();
            currentRow = null;

            if (withAncestors && Parent != null)
            {
                Parent.Reset(withAncestors);
            }
        }

        /// <summary>
        /// Force data to get reloaded the next time they're accessed.
        /// </summary>
        public void ReloadData()
        {
            ReloadData(true);
        }

        /// <summary>
        /// Force data to get reloaded the next time they're accessed.
        /// </summary>
        /// <param name="withAncestors">Force ancestors to get reloaded as well.</param>
        public void ReloadData(bool withAncestors)
        {
            if (Source != null)
            {
                Source.Load();
            }

            if (withAncestors && Parent != null)
            {
                Parent.ReloadData(withAncestors);
            }
        }

        /// <summary>
        /// Clears data cached in memory.
        /// </summary>
        /// <remarks>
        /// This method calls <see cref="DataCache.ClearCache"/> on the data cache. If you want to disconnect the
        /// data cache from the underlying data source use <see cref="Source"/> = <c>null</c>.
        /// </remarks>
        public void ClearData()
        {
            if (currentRow != null)
            {
                throw new InvalidOperationException(
                    "The cache may only be cleared before or after the data is iterated. Call 'ClearData()' in the SETUP or TEARDOWN of the associated 'TestCase'.");
            }

            if (Source != null)
            {
                Source.ClearCache();
            }
        }

        /// <summary>
        /// Set a range to iterate.
        /// </summary>
        /// <param name="min">Zero-based start index.</param>
        /// <param name="max">Zero-based end index.</param>
        public void SetRange(int min, int max)
        {
            var range = SetRangeInternal(min, max);

            ModifiedViaUserApi = true;
            UserRange = range;
        }

        /// <summary>
        /// Set a range to iterate.
        /// </summary>
        /// <param name="dataRange">The data range.</param>
        public void SetRange(Testing.DataRange dataRange)
        {
            SetRangeInternal(dataRange);

            ModifiedViaUserApi = true;
            UserRange = dataRange;
        }

        /// <summary>
        /// Gets a string which represents the state of the data range. A null string value indicates that the data range
        /// is valid.
        /// </summary>
        /// <param name="min">Zero-based start index.</param>
        /// <param name="max">Zero-based end index.</param>
        /// <returns>The state description.</returns>
        public string GetDataRangeInvalidString(int min, int max)
        {
            return GetDataRangeInvalidString(min, max, true);
        }

        /// <summary>
        /// Gets a string which represents the state of the data range. A null string value indicates that the data range is valid.
        /// </summary>
        /// <param name="min">Zero-based start index.</param>
        /// <param name="max">Zero-based end index.</param>
        /// <param name="oneBasedErrorMessage"><c>true</c> to create the error message using index starting with 1.</param>
        /// <returns>The state description.</returns>
        public string GetDataRangeInvalidString(int min, int max, bool oneBasedErrorMessage)
        {
            var maxIndex = int.MaxValue - 1; // <- unknown range (worst case)

            if (Source != null)
            {
                ColumnCollection dummy;
                int lastKnownRowCount;
                Source.GetLastKnownColumnsAndRowCount(out dummy, out lastKnownRowCount);

                // if data is already loaded we know the row count and this is the max index then
                if (Source.Loaded && lastKnownRowCount > 0)
                {
                    maxIndex = lastKnownRowCount - 1;
                }
            }

            if (min < 0 || max < 0 || min > maxIndex || max > maxIndex)
            {
                return
                    "Invalid data range: Valid data range is between " + (oneBasedErrorMessage ? "1" : "0") + " and " +
                    (maxIndex + (oneBasedErrorMessage ? 1 : 0)) + ".";
            }

            if (min > max)
            {
                return "Invalid data range: Min value cannot be greater than max value.";
            }

            return null;
        }

        /// <summary>
        /// Sets the full data range to iterate, keeping the current position.
        /// </summary>
        public void SetFullRange()
        {
            rangeEnumerator =
                new Testing.DataRangeEnumerator(Testing.DataRange.FullRange, rangeEnumerator.Value);
        }

        /// <summary>
        /// Go to the next row.
        /// </summary>
        /// <returns>
        /// <code>True</code> when there is another data set on any level or <code>false</code> when we've reached the end
        /// of the last data set in the hierarchy.
        /// </returns>
        public bool Next()
        {
            return Next(true);
        }

        /// <summary>
        /// Go to the next row.
        /// </summary>
        /// <param name="withAncestors">Go to the next row with ancestors as well.</param>
        /// <returns>
        /// <code>True</code> when there is another data set on any level or <code>false</code> when we've reached the end
        /// of the last data set in the hierarchy.
        /// </returns>
        public bool Next(bool withAncestors)
        {
            if (Source == null)
            {
                return withAncestors && Parent != null && Parent.Next(withAncestors);
            }

            if (Source.Rows.Count == 0)
            {
                return false;
            }

            var parent = withAncestors ? GetParentContextWithSource() : null;
            if (!MoveParentToFirstRowAfterResetOrStartup(parent))
            {
                return false;
            }

            while (true)
            {
                var more = rangeEnumerator.Next();
                var index = rangeEnumerator.Value;
                if (Source.Rows != null && index < Source.Rows.Count && more)
                {
                    currentRow = Source.Rows[index];
                    return true;
                }

                if (parent == null || !parent.Next(withAncestors))
                {
                    return false;
                }

                rangeEnumerator.Reset();
                currentRow = null;
            }
        }

        /// <summary>
        /// Gets the value of a variable for the current data row.
        /// </summary>
        /// <param name="dataBindingInfo">The data binding info.</param>
        /// <returns>The value or empty string if variable is not found.</returns>
        public string Get(IDataBindingInfo dataBindingInfo)
        {
            return Get(dataBindingInfo.FullName, dataBindingInfo.Type);
        }

        /// <summary>
        /// Gets the value of a variable for the current data test context.
        /// </summary>
        /// <param name="variableName">Variable name.</param>
        /// <returns>The value or empty string if variable is not found.</returns>
        public string Get(string variableName)
        {
            return Get(variableName, DataBindingType.Parameter);
        }

        /// <summary>
        /// Sets a parameter value for this context.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="value">Value.</param>
        public void SetParameter(string name, string value)
        {
            contextParameters[name] = value;
        }

        /// <summary>
        /// Removes a parameter from this context.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <returns>True if parameter could be found and removed, false if not.</returns>
        public bool RemoveParameter(string name)
        {
            return contextParameters.Remove(name);
        }

        IEnumerable<IDataContextInternal> IDataContextInternal.GetLineageContextsWithSources()
        {
            return GetLineageContextsWithSources((IDataContextInternal) this);
        }

        IDataContextInternal IDataContextInternal.GetTargetContext(string variableName)
        {
            string columnName;
            return GetTargetContextInternal(variableName, out columnName);
        }

        internal Testing.DataRange SetRangeInternal(int min, int max)
        {
            var isInvalid = GetDataRangeInvalidString(min, max, false);
            if (isInvalid != null)
            {
                throw new ArgumentException(isInvalid);
            }

            var dataRange = new Testing.DataRange(min, max);
            rangeEnumerator = new Testing.DataRangeEnumerator(dataRange, rangeEnumerator.Value);
            return dataRange;
        }

        internal void SetRangeInternal(Testing.DataRange dataRange)
        {
            if (dataRange == null)
            {
                throw new ArgumentNullException("dataRange");
            }

            var isInvalidString = GetDataRangeInvalidString(dataRange.MinRange, dataRange.MaxRange, false);
            if (isInvalidString != null)
            {
                throw new ArgumentException(isInvalidString);
            }

            rangeEnumerator = new Testing.DataRangeEnumerator(dataRange, rangeEnumerator.Value);
        }

        private static void CheckParentNames(DataContext context, DataCache source)
        {
            if (source == null)
            {
                return;
            }

            var sourceConnectorName = source.Connector.Name;
            foreach (var parent in GetLineageContextsWithSources((IDataContextInternal) context.Parent))
            {
                if (parent.Source.Connector.Name == sourceConnectorName)
                {
                    throw new ArgumentException("The data source name '" + sourceConnectorName +
                                                "' conflicts with the data source name of an ancestor data context. Please, make sure all data connectors have unique names.");
                }
            }
        }

        // Collects the contexts that have a non-null Source, walking parents until the root is reached
        // or maxCount contexts are found, and returns them in root→leaf order.
        private static List<IDataContextInternal> GetLineageContextsWithSources(IDataContextInternal current, int maxCount)
        {
            var lineage = new List<IDataContextInternal>();
            for (; current != null && maxCount > 0; current = current.Parent)
            {
                if (current.Source != null)
                {
                    lineage.Add(current);
                    --maxCount;
                }
            }

            lineage.Reverse();
            return lineage;
        }

        // Convenience wrapper over the bounded walk without a limit.
        private static List<IDataContextInternal> GetLineageContextsWithSources(IDataContextInternal current)
        {
            return GetLineageContextsWithSources(current, int.MaxValue);
        }

        /// <summary>
        /// Moves the parent to its first row when both this context and the parent are still in their reset position.
        /// </summary>
        /// <returns><c>false</c> when the parent could not move to a row; otherwise, <c>true</c>.</returns>
        private bool MoveParentToFirstRowAfterResetOrStartup(IDataContextInternal parentWithSource)
        {
            return !rangeEnumerator.InResetPosition || parentWithSource == null ||
                   !((DataContext) parentWithSource).rangeEnumerator.InResetPosition ||
                   parentWithSource.Next();
        }

        private string Get(string variableName, DataBindingType type)
        {
            string columnName;
            var targetContext = GetTargetContextInternal(variableName, out columnName);

            if (type == DataBindingType.Parameter)
            {
                for (var context = targetContext; context != null; context = context.Parent)
                {
                    string value1;
                    if (context.contextParameters.TryGetValue(columnName, out value1))
                    {
                        return value1;
                    }
                }
            }

            if (targetContext.currentRow == null)
            {
                throw new ArgumentException("No row has been selected.");
            }

            var value = targetContext.currentRow[columnName];
            if (value == null)
            {
                throw new ArgumentException("Column '" + columnName + "' does not exist in table '" +
                                            targetContext.Source.Connector.Name + "'.");
            }

            return value;
        }

        private DataContext GetTargetContextInternal(string variableName, out string name)
        {
            DataContext context = null;
            if (string.IsNullOrEmpty(variableName))
            {
                throw new ArgumentException("Parameter 'varName' must not be null or empty.");
            }

            var numSplitIndex = variableName.IndexOf('.');
            if (numSplitIndex < 0)
            {
                context = this;
                name = variableName;
            }
            else
            {
                var tableName = variableName.Substring(0, numSplitIndex);
                context = this;
                while (context != null && (context.Source == null || context.Source.Connector.Name != tableName))
                {
                    context = context.Parent;
                }

                if (context == null)
                {
                    throw new ArgumentException("Table '" + tableName + "' does not exist in the current context.");
                }

                name = variableName.Substring(numSplitIndex + 1);
            }

            return context;
        }

        private IDataContextInternal GetParentContextWithSource()
        {
            // Bounded walk (maxCount = 1): the nearest ancestor context that has a source.
            var lineage = GetLineageContextsWithSources((IDataContextInternal)Parent, 1);
            return lineage.Count > 0 ? lineage[0] : null;
        }
    }
}
