using System;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// This class 'caches' the DataConnector (for example 'CsvDataConnector') data.
    /// </summary>
    public sealed class DataCache : IDisposable
    {
        private readonly DataConnector connector;

        private volatile int cachedLastKnownRowCount;
        private volatile RowCollection cachedRows;
        private volatile ColumnCollection cachedColumns;

        internal delegate void DataLoadCallback(bool dataLoaded, bool canceled, Exception loadException);

        /// <summary>
        /// Create a new <see cref="DataCache"/> object.
        /// </summary>
        /// <param name="connector">The data connector.</param>
        public DataCache(DataConnector connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException("connector");
            }

            this.connector = connector;
        }

        /// <summary>
        /// Get the <see cref="DataConnector"/> instance.
        /// </summary>
        public DataConnector Connector
        {
            get { return connector; }
        }

        /// <summary>
        /// Indicates data has been loaded by calling <see cref="Load"/>.
        /// </summary>
        public bool Loaded
        {
            get { return cachedRows != null; }
        }

        /// <summary>
        /// Gets the <see cref="RowCollection"/>.
        /// </summary>
        public RowCollection Rows
        {
            get
            {
                return cachedRows ?? LoadInternal();
            }
        }

        /// <summary>
        /// Gets the <see cref="ColumnCollection"/>
        /// </summary>
        public ColumnCollection Columns
        {
            get
            {
                return cachedColumns ?? LoadColumnsInternal(false);
            }
        }

        internal bool IsReloadDataRequired { get; set; }

        /// <summary>
        /// Indicates whether row count information is stored.
        /// </summary>
        internal bool RowCountLoaded
        {
            get { return cachedLastKnownRowCount > -1; }
        }

        /// <summary>
        /// Indicates whether the columns have been loaded.
        /// </summary>
        internal bool ColumnsLoaded
        {
            get { return cachedColumns != null; }
        }

        /// <summary>
        /// Gets a flag indicating whether there are any columns held in the cache or
        /// known by the connector. This can be checked without loading data.
        /// </summary>
        internal bool HasAnyCachedColumns
        {
            get
            {
                ColumnCollection columns;
                int unused;
                GetLastKnownColumnsAndRowCount(out columns, out unused);
                return columns != null && columns.Count != 0;
            }
        }

        /// <summary>
        /// Loads the data from the underlying data source.
        /// </summary>
        public void Load()
        {
            LoadInternal();
        }

        /// <summary>
        /// Saves data back to the underlying data source.
        /// </summary>
        public void Store()
        {
            ColumnCollection cols;
            RowCollection rows;

            lock (connector)
            {
                cols = cachedColumns;
                rows = cachedRows;
                if (cachedRows != null)
                {
                    cachedLastKnownRowCount = cachedRows.Count;
                }
                else
                {
                    cachedLastKnownRowCount = -1;
                }

                IsReloadDataRequired = false;
            }

            if (rows != null)
            {
                connector.StoreData(cols, rows);
            }
        }

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <returns></returns>
        public DataCache CreateCopy()
        {
            return CreateCopy(true);
        }

        /// <summary>
        /// Releases all resources used.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Removes data within the cache.
        /// </summary>
        /// <remarks>
        /// Could be used to free some memory or get data reloaded the next time it is accessed.
        /// Warning: Be sure not to have any unsaved data within the cache for your changes.
        /// </remarks>
        public void ClearCache()
        {
            lock (connector)
            {
                cachedColumns = null;
                cachedRows = null;
                cachedLastKnownRowCount = -1;
            }
        }

        internal void GetLastKnownColumnsAndRowCount(out ColumnCollection lastKnownColumns, out int lastKnownRowCount)
        {
            lock (connector)
            {
                lastKnownColumns = cachedColumns;
                if (cachedRows != null)
                {
                    cachedLastKnownRowCount = cachedRows.Count;
                }

                lastKnownRowCount = cachedLastKnownRowCount;
            }

            if (lastKnownColumns == null || lastKnownRowCount < 0)
            {
                connector.GetLastKnownColumnsAndRowCount(out lastKnownColumns, out lastKnownRowCount);
            }
        }

        internal void LoadColumnsAndRowCount()
        {
            LoadColumnsInternal(true);
        }

        internal DataCache CreateCopy(bool includeRows)
        {
            var dummy = new Libs.Xml.XmlNode("dummy");
            lock (connector)
            {
                var c = new DataCache(DataConnectorFactory.CreateDataConnectorFromXmlNode(connector.GetXMLNode(dummy)));
                if (cachedColumns != null)
                {
                    c.cachedColumns = cachedColumns.CreateCopy();
                    if (cachedRows != null)
                    {
                        cachedLastKnownRowCount = cachedRows.Count;
                    }

                    c.cachedLastKnownRowCount = cachedLastKnownRowCount;
                }

                if (includeRows && c.cachedColumns != null && cachedRows != null)
                {
                    c.cachedRows = cachedRows.CreateCopy(c.cachedColumns);
                }

                c.IsReloadDataRequired = IsReloadDataRequired;
                return c;
            }
        }

        private RowCollection LoadInternal()
        {
            ColumnCollection cols;
            RowCollection rows;
            connector.LoadData(out cols, out rows);

            lock (connector)
            {
                cachedRows = rows;
                cachedColumns = cols;
                cachedLastKnownRowCount = rows.Count;
                IsReloadDataRequired = false;
            }

            return rows;
        }

        private ColumnCollection LoadColumnsInternal(bool getRowCount)
        {
            ColumnCollection cols;
            var rowCount = -1;
            if (getRowCount)
            {
                connector.LoadColumns(out cols, out rowCount);
            }
            else
            {
                connector.LoadColumns(out cols);
            }

            lock (connector)
            {
                        // Clear the cached data. The next time the rows are needed (.Rows) the data is loaded.
                        cachedRows = null;
                cachedLastKnownRowCount = rowCount;
                cachedColumns = cols;
            }

            return cols;
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (connector != null)
            {
                connector.Dispose();
            }

            IsReloadDataRequired = false;
            ClearCache();
        }
    }
}
