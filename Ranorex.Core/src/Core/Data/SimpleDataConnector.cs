using Ranorex.Libs.Xml;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Data connector that provides simple read/write access to in-memory
    /// stored data.
    /// </summary>
    public class SimpleDataConnector : DataConnector
    {
        /// <summary>
        /// Serialization key for the data connector.
        /// </summary>
        internal static readonly string FactorySerializationKey = typeof(SimpleDataConnector).FullName;

	    private RowCollection rowData;
	    private ColumnCollection columnData;
	    
        /// <summary>
        /// Initializes a new <see cref="SimpleDataConnector"/> instance.
        /// No rows and columns are set.
        /// </summary>
        /// <param name="name">The name of this data connector.</param>
        public SimpleDataConnector(string name)
            : base(name, false)
        {
            columnData = new ColumnCollection();
            rowData = new RowCollection(columnData);
        }

        /// <summary>
        /// Creates a <see cref="SimpleDataConnector"/> 
        /// </summary>
        /// <param name="name">The identifier of the data connector.</param>
        /// <param name="columCollection"> the columns that will be added to the data connector.</param>
        /// <param name="rowCollection">the rows that will be added to the data connector.</param>
        public SimpleDataConnector(string name, ColumnCollection columCollection, RowCollection rowCollection)
            : base(name, false)
        {
            columnData = columCollection;
            rowData = rowCollection;
        }

        /// <summary>
        /// Creates a <see cref="SimpleDataConnector"/> instance for a particular table with given rows.
        /// </summary>
        /// <param name="name">The identifier of the data connector.</param>
        /// <param name="columnNames">The column headers. The number of headers determines the number of columns</param>
        /// <param name="rows">The rows of the table. The length of each row should match the total column count</param>
        public SimpleDataConnector(string name, string[] columnNames, string[][] rows)
            : base(name, false)
        {
            columnData = new ColumnCollection();
            foreach (string columnName in columnNames)
            {
                columnData.Add(new Column(columnName));
            }

            rowData = new RowCollection(columnData);
            foreach (string[] rowValues in rows)
            {
                rowData.Add(rowValues);
            }
        }

	    /// <summary>
        /// Initializes a new <see cref="SimpleDataConnector"/> instance.
        /// </summary>
        /// <param name="node">Xml node containing the configuration for this datatable connector.</param>
        public SimpleDataConnector(XmlNode node)
            : base(node)
        {
            if (node.HasChild("table"))
            {
                XmlNode tableNode = node.Child("table");
                XmlNode firstElem = tableNode.Children[0];
                columnData = new ColumnCollection();
                foreach (XmlNode colChild in firstElem.Children)
                {
                    columnData.Add(new Column(colChild.InnerText));
                }

                rowData = new RowCollection(columnData);
                for (int i = 1; i < tableNode.Children.Count; i++)
                {
                    XmlNode row = tableNode.Children[i];
                    string[] values = new string[row.Children.Count];
                    for (int k = 0; k < row.Children.Count; k++)
                    {
                        values[k] = row.Children[k].InnerText ?? string.Empty;
                    }
                    rowData.Add(values);
                }
            }
            else
            {
                columnData = new ColumnCollection();
                rowData = new RowCollection(columnData);
            }
        }

        /// <summary>
        /// Returns the identifier for deserialization.
        /// </summary>
        public override string XmlIdentifier
        {
            get { return FactorySerializationKey; }
        }

        /// <summary>
        /// Provides data in the form of column and row collection on demand.
        /// </summary>
        /// <param name="columns">Output: Columns</param>
        /// <param name="rows">Output: Rows</param>
        protected override void LoadDataImpl(out ColumnCollection columns, out RowCollection rows)
        {
            columns = columnData.CreateCopy();
            rows = rowData.CreateCopy(columns);
        }

        /// <summary>
        /// Provides data in the form of column and row collection on demand.
        /// </summary>
        /// <param name="columns">Output: Columns</param>
        protected override void LoadColumnsImpl(out ColumnCollection columns)
        {
            columns = columnData.CreateCopy();
        }

        /// <summary>
        /// Stores data in the backing store.
        /// </summary>
        /// <param name="columns">Column collection.</param>
        /// <param name="rows">Row collection.</param>
        protected override void StoreDataImpl(ColumnCollection columns, RowCollection rows)
        {
            columnData = columns.CreateCopy();
            rowData = rows.CreateCopy(columnData);
        }

        /// <summary>
        /// Serializes the specified data row to the given xml node.
        /// </summary>
        protected override void GetXMLNodeDerived(XmlNode node)
        {
            if (columnData != null && columnData.Count > 0)
            {
                XmlNode tableNode = node.AddElement("table");
                XmlNode firstElem = tableNode.AddElement("tr");
                foreach (Column column in columnData)
                {
                    firstElem.AddElement("th", column.Name);
                }

                if (rowData != null && rowData.Count > 0)
                {
                    foreach (Row row in rowData)
                    {
                        XmlNode rowNode = tableNode.AddElement("tr");
                        foreach (string value in row.Values)
                        {
                            if (value != null)
                            {
                                rowNode.AddElementChildWithText("td", value);
                            }
                            else
                            {
                                rowNode.AddElement("td");
                            }
                        }
                    }
                }
            }
        }
    }
}
