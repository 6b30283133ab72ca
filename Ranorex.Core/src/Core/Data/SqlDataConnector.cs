using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Ranorex.Libs.Xml;
using Ranorex.Libs.Domain;
using Microsoft.Data.SqlClient;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Data connector that provides read-only access to an SQL data source.
    /// </summary>
    public class SqlDataConnector : DataConnector
    {
        /// <summary>
        /// Serialization key for the data connector.
        /// </summary>
        internal static readonly string FactorySerializationKey = typeof(SqlDataConnector).FullName;
        
        private string provider = "";
        private string dialogDataSource = "";
        private string connectionString = "";
        private string query = "";

        /// <summary>
        /// Initializes a new <see cref="SqlDataConnector"/> instance.
        /// </summary>
        /// <param name="name">The name of this data connector.</param>
        /// <param name="connectionString">The connection string used to specify the database to be connected.
        /// e.a. Server:={serverName};Database:={DBName};{Trusted_Connection:=True}. Specifying 'Trusted_Connection' is optional. When omitted it will take the value of the registry.</param>
        /// <param name="query">The query statement that should be used for fetching the data.</param>
        /// <param name="dialogDataSource">The dialog that should be used for editing this data connector.</param>
        /// <param name="provider">The name of the provider that is used to retrieve the associated SQL factory class. Possible values are:
        /// System.Data.SqlClient, System.Data.OdbcClient, System.Data.SqlCeClient, System.Data.OleDb and System.Data.OracleClient</param>
        public SqlDataConnector(string name, string connectionString, string query, string dialogDataSource, string provider)
            : base(name, true)
        {
            this.connectionString = connectionString;
            this.query = query;
            this.dialogDataSource = dialogDataSource;
            this.provider = provider;
        }

        /// <summary>
        /// Initializes a new <see cref="SqlDataConnector"/> instance.
        /// </summary>
        /// <param name="node">Xml node containing the configuration for this SQL data connector.</param>
        public SqlDataConnector(XmlNode node)
            : base(node)
        {
            // it is read-only from the beginning
            IsReadOnly = true;

            if (node.HasChild(XmlNodeNames.DataConnectorManager.ConnectionString))
            {
                connectionString = node.Child(XmlNodeNames.DataConnectorManager.ConnectionString).InnerText;
            }

            if (node.HasChild(XmlNodeNames.DataConnectorManager.Query))
            {
                query = node.Child(XmlNodeNames.DataConnectorManager.Query).InnerText;
            }

            if (node.HasChild(XmlNodeNames.DataConnectorManager.DialogDataSource))
            {
                dialogDataSource = node.Child("dialogdatasource").InnerText;
            }

            if (node.HasChild(XmlNodeNames.DataConnectorManager.Provider))
            {
                provider = node.Child(XmlNodeNames.DataConnectorManager.Provider).InnerText;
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
        /// Gets/sets the connection string.
        /// </summary>
        public string ConnectionString
        {
            get { return this.connectionString; }
            set { this.connectionString = value; }
        }

        /// <summary>
        /// Gets/sets the dialog data source.
        /// </summary>
        public string DialogDataSource
        {
            get { return this.dialogDataSource; }
            set { this.dialogDataSource = value; }
        }

        /// <summary>
        /// Gets/sets the provider.
        /// </summary>
        public string Provider
        {
            get { return this.provider; }
            set { this.provider = value; }
        }

        /// <summary>
        /// Gets/sets the query.
        /// </summary>
        public string Query
        {
            get { return this.query; }
            set { this.query = value; }
        }

        /// <summary>
        /// Returns the DB Provider Factory for the specified provider string.
        /// </summary>
        /// <param name="name">provider string</param>
        /// <returns>DbProviderFactory</returns>
        public static DbProviderFactory GetFactory(string name)
        {
            if (name == "System.Data.SqlClient")
                return SqlDataFactory();
            if (name == "Microsoft.Data.SqlClient")
                return MicrosoftSqlDataFactory();
            if (name == "System.Data.OracleClient")
                return OracleDataFactory();
            if (name == "System.Data.OleDb")
                return OleDBDataFactory();
            if (name == "System.Data.Odbc")
                return OdbcDataFactory();
            if (name == "System.Data.SqlCeClient")
                return SqlCeDataFactory();
            return null;
        }

        /// <summary>
        /// Serializes the specified SQL connector to the given xml node.
        /// </summary>
        protected override void GetXMLNodeDerived(XmlNode node)
        {
            node.AddElement(XmlNodeNames.DataConnectorManager.ConnectionString, this.connectionString);
            node.AddElement(XmlNodeNames.DataConnectorManager.Query, this.query);
            node.AddElement(XmlNodeNames.DataConnectorManager.DialogDataSource, this.dialogDataSource);
            node.AddElement(XmlNodeNames.DataConnectorManager.Provider, this.provider);
        }

        /// <summary>
        /// Provides SQL data in the form of column and row collection on demand.
        /// </summary>
        /// <param name="columns">Output: Columns</param>
        /// <param name="rows">Output: Rows</param>
        protected override void LoadDataImpl(out ColumnCollection columns, out RowCollection rows)
        {
            try
            {
                DbProviderFactory defaultFactory = GetFactory(this.provider);

                using (DbConnection conn = defaultFactory.CreateConnection())
                {
                    conn.ConnectionString = this.connectionString;

                    // create the select command
                    DbCommand commandSelect = defaultFactory.CreateCommand();
                    commandSelect.CommandText = this.query;
                    commandSelect.Connection = conn;

                    // create the adapter
                    DbDataAdapter adapter = defaultFactory.CreateDataAdapter();
                    adapter.SelectCommand = commandSelect;

                    // fill table with the data
                    DataTable sqlTable = new DataTable();
                    adapter.Fill(sqlTable);

                    columns = new ColumnCollection();
                    foreach (DataColumn sqlColumn in sqlTable.Columns)
                    {
                        columns.Add(new Column(sqlColumn.ColumnName));
                    }

                    rows = new RowCollection(columns);
                    foreach (DataRow sqlRow in sqlTable.Rows)
                    {
                        string[] values = new string[columns.Count];
                        for (int i = 0; i < columns.Count; i++)
                        {
                            values[i] = sqlRow[i].ToString();
                        }

                        rows.Add(values);
                    }
                }
            }
            catch (Exception e)
            {
                throw new DataException("Failed to load SQL data.", e);
            }
        }

        /// <summary>
        /// Don't call this method, this connector is read-only.
        /// </summary>
        /// <param name="columns">Column collection.</param>
        /// <param name="rows">Row collection.</param>
        /// <exception cref="NotSupportedException">This data connector is read-only.</exception>
        protected override void StoreDataImpl(ColumnCollection columns, RowCollection rows)
        {
            throw new NotSupportedException("The " + typeof(SqlDataConnector).Name + " does not support write access.");
        }
        
        #region DataSource USE SQL SERVER DATA PROVIDER

        private static DbProviderFactory SqlDataFactory()
        {
            return System.Data.SqlClient.SqlClientFactory.Instance;
        }

        #endregion

        #region DataSource USE SQLCLIENT SERVER DATA PROVIDER

        private static DbProviderFactory MicrosoftSqlDataFactory()
        {
            return Microsoft.Data.SqlClient.SqlClientFactory.Instance;
        }

        #endregion

        #region DataSource USE ORACLE DATA PROVIDER

        private static DbProviderFactory OracleDataFactory()
        {
            return (DbProviderFactory)System.Type
                .GetType("System.Data.OracleClient.OracleClientFactory, System.Data.OracleClient", true)
                .InvokeMember("Instance", 
                    System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | 
                    System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.GetProperty, 
                    null, null, null);
        }

        #endregion

        #region DataSource USE OLEDB DATA PROVIDER

        private static DbProviderFactory OleDBDataFactory()
        {
            return System.Data.OleDb.OleDbFactory.Instance;
        }

        #endregion

        #region DataSource USE ODBC DATA PROVIDER

        private static DbProviderFactory OdbcDataFactory()
        {
            return System.Data.Odbc.OdbcFactory.Instance;
        }

        #endregion
        
        #region DataSource USE SQL SERVER COMPACT EDITION DATA PROVIDER
        
        private static DbProviderFactory SqlCeDataFactory()
        {
            throw new PlatformNotSupportedException("SQL Server Compact Edition is not supported on .NET 10.");
        }
        
        #endregion
    }
}
