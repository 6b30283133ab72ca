using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Base class for data connectors.
    /// </summary>
    public abstract class DataConnector : global::System.IDisposable
    {
        private static readonly Logger logger = LoggerFactory.Get();

        private string name;

        // Include the columns (not the actual data) so that these are available in the designer for binding.
        private ColumnCollection lastKnownColumns;

        private HashSet<string>
            maskedColumnNames; // the column names have to be unique otherwise the masking information is lost

        /// <summary>
        /// The xml identifier for this specific implementation. (The same type reference as used within RegisterDataConnectorType...)
        /// </summary>
        public abstract string XmlIdentifier { get; }

        internal bool AutoLoad { get; set; } = true;

        /// <summary>
        /// Create a new data connector.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="readOnly"></param>
        public DataConnector(string name, bool readOnly)
        {
            Name = name;
            IsReadOnly = readOnly;
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Create a new data connector instance from data within the xml node.
        /// </summary>
        /// <param name="node"></param>
        public DataConnector(XmlNode node)
        {
            Name = node.Get<string>("name", string.Empty);
            AutoLoad = node.Get<bool>("autoload", true);
            Id = node.HasAttribute("id") ? new Guid(node["id"]) : Guid.NewGuid();

            LabelColumnName =
                node.Get<string>(XmlNodeNames.DataConnectorManager.LabelColumn,
                    null);

            XmlNode lastKnownColumnsNode = null;

            // accept old order of attributes for now (node is not versioned)
            if (node.HasChild("lastknowncolumns"))
            {
                lastKnownColumnsNode = node.Child("lastknowncolumns");
            }
            else if (node.HasChild("fallbackcolumns"))
            {
                lastKnownColumnsNode = node.Child("fallbackcolumns");
            }

            if (lastKnownColumnsNode != null)
            {
                // Columns.
                lastKnownColumns = new ColumnCollection();
                foreach (XmlNode childNode in lastKnownColumnsNode.GetChildren("column"))
                {
                    lastKnownColumns.Add(new Column(childNode.InnerText ?? string.Empty));
                }
                // no modifications of the columns permitted.
                lastKnownColumns.MakeReadOnly();
            }
            else
            {
                logger.Info(() =>
                    $"DataSource(XmlNode node) -  called; lastknowncolumns node does not exist.");
            }
            
            XmlNode maskedColumnsNode;
            if (node.Child(XmlNodeNames.DataConnectorManager.MaskedColumns, out maskedColumnsNode))
            {
                maskedColumnNames = new HashSet<string>();
                foreach (XmlNode childColumnNode in maskedColumnsNode.GetChildren(XmlNodeNames.DataConnectorManager.ColumnName))
                {
                    var columnName = childColumnNode.InnerText;
                    if (!string.IsNullOrEmpty(columnName) && lastKnownColumns.Contains(columnName))
                    {
                        maskedColumnNames.Add(columnName);
                    }
                }
            }
            lastKnownRowCount = node.Get<int>("lastknownrowcount", -1); 
        }

        /// <summary>
        /// Id (unique).
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Read only flag.
        /// </summary>
        public bool IsReadOnly { get; protected set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                var fixedName = StringTools2.FixNameWithMinimalReplaceSet(value);
                if (string.IsNullOrEmpty(fixedName))
                {
                    throw new ArgumentException("Name must not be null or empty.");
                }
                if (fixedName.IndexOf('.') > -1)
                {
                    throw new ArgumentException("Name must not contain the '.' character.");
                }

                name = fixedName;
            }
        }

        internal ICollection<string> MaskedColumnNames
        {
            get { return maskedColumnNames ?? (maskedColumnNames = new HashSet<string>()); }
            set { maskedColumnNames = new HashSet<string>(value); }
        }

        internal string LabelColumnName { get; set; }

        /// <summary>
        /// Gets the xml node that describes the data connector and its data.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public XmlNode GetXMLNode(XmlNode parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            var dataConnectorNode = ToXml(parent);
            GetXMLNodeDerived(dataConnectorNode);
            return dataConnectorNode;
        }

        /// <summary>
        /// Loads data from the storage connected with the connector.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="rows"></param>
        public void LoadData(out ColumnCollection columns, out RowCollection rows)
        {
            LoadDataImpl(out columns, out rows);
            
            SaveLastKnownColumns(columns);
            lastKnownRowCount = rows.Count;
        }

        /// <summary>
        /// Load columns only (without data).
        /// </summary>
        /// <param name="columns"></param>
        public void LoadColumns(out ColumnCollection columns)
        {
            try
            {
                LoadColumnsImpl(out columns);

                SaveLastKnownColumns(columns);
            }
            catch (Exception)
            {
                columns = BackupColumns(lastKnownColumns);
            }
        }

        /// <summary>
        /// Stores data to the storage connected with the connector.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="rows"></param>
        public void StoreData(ColumnCollection columns, RowCollection rows)
        {
            SaveLastKnownColumns(columns);
            lastKnownRowCount = rows.Count;

            StoreDataImpl(columns, rows);
        }

        /// <summary>
        /// Releases all resources used.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void GetLastKnownColumnsAndRowCount(out ColumnCollection columns, out int rowCount)
        {
            columns = lastKnownColumns;
            rowCount = lastKnownRowCount;
        }

        internal void LoadColumns(out ColumnCollection columns, out int rowCount)
        {
            try
            {
                LoadColumnsImpl(out columns, out rowCount);

                SaveLastKnownColumns(columns);
                lastKnownRowCount = rowCount;
            }
            catch (Exception)
            {
                GetLastKnownColumnsAndRowCount(out columns, out rowCount);
                columns = BackupColumns(columns);
            }
        }

        /// <summary>
        /// Implementation.
        /// </summary>
        /// <param name="node"></param>
        protected abstract void GetXMLNodeDerived(XmlNode node);

        /// <summary>
        /// Implementation.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="rows"></param>
        protected abstract void LoadDataImpl(out ColumnCollection columns, out RowCollection rows);

        /// <summary>
        /// If not implemented, the data will be loaded including the columns only.
        /// </summary>
        /// <param name="columns"></param>
        protected virtual void LoadColumnsImpl(out ColumnCollection columns)
        {
            RowCollection rows = null;
            LoadDataImpl(out columns, out rows);
        }

        /// <summary>
        /// If not implemented, the data will be loaded including the row count only.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="rowCount"></param>
        protected virtual void LoadColumnsImpl(out ColumnCollection columns, out int rowCount)
        {
            RowCollection rows;
            LoadDataImpl(out columns, out rows);
            rowCount = rows != null ? rows.Count : -1;
        }

        /// <summary>
        /// Implementation.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="rows"></param>
        protected abstract void StoreDataImpl(ColumnCollection columns, RowCollection rows);

        /// <summary>
        /// Releases all resources used.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        }

        private static ColumnCollection BackupColumns(ColumnCollection columns)
        {
            var backup = columns != null ? columns.CreateCopy() : new ColumnCollection();
            // no modifications of the columns permitted.
            backup.MakeReadOnly();
            return backup;
        }

        private int lastKnownRowCount = -1;

        private XmlNode ToXml(XmlNode parent)
        {
            var node = parent.CreateElement(XmlNodeNames.DataConnectorManager.DataSource);

            node.Set("name", Name);
            node.Set("type", XmlIdentifier);
            node["id"] = Id.ToString();

            if (!AutoLoad)
            {
                node.Set("autoload", AutoLoad);
            }

            if (!string.IsNullOrWhiteSpace(LabelColumnName))
            {
                node.Set(XmlNodeNames.DataConnectorManager.LabelColumn, LabelColumnName);
            }

            if (lastKnownColumns != null)
            {
                var columns = node.AddElement("lastknowncolumns");

                foreach (var column in lastKnownColumns)
                {
                    columns.AddElementChildWithText("column", column.Name);
                }

                node.Set("lastknownrowcount", lastKnownRowCount);

                var maskedColumns = node.AddElement(XmlNodeNames.DataConnectorManager.MaskedColumns);
                foreach (var maskedColumnName in MaskedColumnNames)
                {
                    if (!string.IsNullOrEmpty(maskedColumnName) && lastKnownColumns.Contains(maskedColumnName))
                    {
                        maskedColumns.AddElementChildWithText(XmlNodeNames.DataConnectorManager.ColumnName,
                            maskedColumnName);
                    }
                }
            }
            else
            {
                logger.Warn(() =>
                    $"GetXMLNode(XmlNode parent) - lastKnownColumns should not be null.");
            }


            return node;
        }

        private void SaveLastKnownColumns(ColumnCollection columns)
        {
            lastKnownColumns = BackupColumns(columns);
        }
    }
}
