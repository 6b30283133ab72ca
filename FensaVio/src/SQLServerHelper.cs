/*
 * Wraps SQL Server administration for test runs: it builds connection strings, tests connectivity,
 * drops and restores databases, and runs caller-supplied commands, while writing progress and
 * failures to the Ranorex report. Every public database method first builds or receives a
 * connection string, opens a new SqlConnection inside a using block, and runs its work. Any
 * exception is logged and rethrown as an ArgumentException that carries the underlying message.
 * The only shared state is the ActivateRanorexOutput flag, which gates report output but never
 * changes whether exceptions are thrown. TestSpecification and Legend are plain data holders
 * shaped for XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;

using Ranorex;

namespace FensaVio
{
    public class SQLServerHelper
    {
        /// <summary>
        /// When false, every Report.Info and Report.Failure call in this class is skipped, but
        /// errors still surface as exceptions.
        /// </summary>
        private bool _ActivateRanorexOutput = true;
        public bool ActivateRanorexOutput
        {
            get { return _ActivateRanorexOutput; }
            set { _ActivateRanorexOutput = value; }
        }

        /// <summary>
        /// Escapes a name for use inside T-SQL square brackets by doubling each closing bracket, so
        /// "a]b" becomes "a]]b". The caller must add the surrounding brackets itself. Null becomes
        /// an empty name.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return (name ?? "").Replace("]", "]]");
        }

        /// <summary>
        /// Escapes text for a T-SQL string literal by doubling each single quote, so "O'Brien"
        /// becomes "O''Brien". The caller supplies the enclosing quotes, and null becomes an empty
        /// literal.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Example: host "srv", instance "SQLEXPRESS", database "Test", with null security,
        /// timeout, user and password, yields "Data Source= srv\SQLEXPRESS; Initial Catalog= Test;
        /// Integrated Security= true; User ID= ; Password= ; Connection Timeout= 30". An empty
        /// instance leaves a trailing backslash after the host.
        /// </summary>
        public string CreateConnectionString(string host, string instance, string sqlDatabase,
                                             string integratedSecurity, string timeout,
                                             string sqlUser, string sqlUserPassword)
        {
            if (host == null) host = "";
            if (instance == null) instance = "";
            if (sqlDatabase == null) sqlDatabase = "";
            // Empty or null security and timeout fall back to integrated security and a 30-second
            // timeout. User and password are not defaulted, because string.Format renders null as
            // empty text.
            if (string.IsNullOrEmpty(integratedSecurity)) integratedSecurity = "true";
            if (string.IsNullOrEmpty(timeout)) timeout = "30";

            return string.Format("Data Source= {0}\\{1}; ", host, instance)
                        + string.Format("Initial Catalog= {0}; ", sqlDatabase)
                        + string.Format("Integrated Security= {0}; ", integratedSecurity)
                        + string.Format("User ID= {0}; ", sqlUser)
                        + string.Format("Password= {0}; ", sqlUserPassword)
                        + string.Format("Connection Timeout= {0}", timeout);
        }

        /// <summary>
        /// Returns true or throws. There is no path that returns false. The connection is opened
        /// only to prove it can be, and is closed straight away.
        /// </summary>
        public bool TestSqlConnection(string host, string instance, string sqlDatabase,
                                      string integratedSecurity, string timeout,
                                      string sqlUser, string sqlUserPassword)
        {
            string connectionString = CreateConnectionString(host, instance, sqlDatabase,
                                                             integratedSecurity, timeout,
                                                             sqlUser, sqlUserPassword);
            if (_ActivateRanorexOutput) Report.Info(string.Format("Trying to connect to {0}\\{1}\\{2}", host, instance, sqlDatabase));

            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                try
                {
                    myConnection.Open();
                    if (myConnection.State == ConnectionState.Open)
                    {
                        myConnection.Close();
                        if (_ActivateRanorexOutput) Report.Info(string.Format("Connected to: {0}\\{1}", myConnection.Database, myConnection.DataSource));
                    }
                }
                catch (Exception e)
                {
                    // Database and DataSource here are read from the parsed connection string, so
                    // they name the intended target even though opening failed.
                    if (_ActivateRanorexOutput) Report.Failure(string.Format("Could not connect to: {0}\\{1}", myConnection.Database, myConnection.DataSource) + Environment.NewLine + e.Message);
                    throw new ArgumentException(string.Format("Could not connect to: {0}\\{1}", myConnection.Database, myConnection.DataSource) + Environment.NewLine + e.Message);
                }
            }
            return true;
        }
        public bool DeleteSQLDatabase(string host, string instance, string sqlDatabase,
                                string integratedSecurity, string timeout,
                                string sqlUser, string sqlUserPassword)
        {
            bool success = false;
            string connectionString = CreateConnectionString(host, instance, sqlDatabase,
                                                             integratedSecurity, timeout,
                                                             sqlUser, sqlUserPassword);
            // The connection targets the database being dropped, so each statement first switches
            // to master; otherwise this session would itself hold the database in use. The name
            // appears once as a string literal and twice as a bracketed identifier, so each use
            // gets its matching escape.
            string commandText = string.Format(@"Use [master] EXEC msdb.dbo.sp_delete_database_backuphistory @database_name = N'{0}'", QuoteLiteral(sqlDatabase));
            string commandText0 = string.Format(@"Use [master] ALTER DATABASE[{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE", QuoteIdentifier(sqlDatabase));
            string commandText1 = string.Format(@"Use [master] DROP DATABASE[{0}]", QuoteIdentifier(sqlDatabase));

            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                try
                {
                    myConnection.Open();
                    if (myConnection.State == ConnectionState.Open)
                    {
                        if (_ActivateRanorexOutput) Report.Info(string.Format("Connected to: {0}\\{1}", myConnection.Database, myConnection.DataSource));
                        try
                        {
                            // Order matters. Backup history is cleared first. Single-user mode
                            // with ROLLBACK IMMEDIATE then disconnects other sessions and rolls
                            // back their open transactions, so the DROP that follows is not
                            // blocked by open connections. All three statements reuse one command
                            // object.
                            SqlCommand com = new SqlCommand(commandText, myConnection);
                            com.ExecuteNonQuery();
                            com.CommandText = commandText0;
                            com.ExecuteNonQuery();
                            com.CommandText = commandText1;
                            com.ExecuteNonQuery();
                            success = true;
                            if (_ActivateRanorexOutput) Report.Info(string.Format("Database {0}\\{1} deleted succsessfully", myConnection.Database, myConnection.DataSource));
                        }
                        catch (Exception ex)
                        {
                            if (_ActivateRanorexOutput) Report.Failure(ex.Message);
                            throw new ArgumentException(ex.Message);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (_ActivateRanorexOutput) Report.Failure(string.Format("Could not connect to: {0}\\{1}", myConnection.Database, myConnection.DataSource));
                    throw new ArgumentException(e.Message);
                }
            }
            return success;
        }
        public bool RestoreSQLDatabase(string host, string instance, string sqlDatabase,
                                        string integratedSecurity, string timeout,
                                        string sqlUser, string sqlUserPassword, string file)
        {
            bool success = false;
            // An empty catalog connects to the login's default database, because the target may
            // not exist yet or may be replaced by the restore.
            var masterConnectionString = CreateConnectionString(host, instance, "", integratedSecurity,
                                                                timeout, sqlUser, sqlUserPassword);
            // Asks the server for its default data folder, which sets where the restored data and
            // log files are placed.
            var idpText = "select convert(sysname, serverproperty('InstanceDefaultDataPath'))";
            var restoreText = "";

            using (SqlConnection masterConnection = new SqlConnection(masterConnectionString))
            {
                try
                {
                    masterConnection.Open();
                    if (masterConnection.State == ConnectionState.Open)
                    {
                        if (_ActivateRanorexOutput) Report.Info(string.Format("Connected to: {0}\\{1}", masterConnection.Database, masterConnection.DataSource));
                        try
                        {
                            var cmd = new SqlCommand(idpText, masterConnection);
                            string defaultDataPath = cmd.ExecuteScalar().ToString();
                            // The backup's logical files must be named after the database, with
                            // "_log" added for the log, because the MOVE clauses name them that
                            // way. The data path is joined directly with no separator, so database
                            // "Sales" and path "D:\Data\" give "D:\Data\Sales.mdf" and
                            // "D:\Data\Sales_log.ldf". FILE = 1 selects the first backup set on
                            // the media. REPLACE overwrites an existing database, STATS = 5
                            // reports progress every 5 percent, and RECOVERY brings the database
                            // online.
                            restoreText = string.Format("USE[master] RESTORE DATABASE[{0}] ", QuoteIdentifier(sqlDatabase))
                                        + string.Format(@"FROM DISK = N'{0}' WITH FILE = 1, ", QuoteLiteral(file))
                                        + string.Format(@"MOVE N'{0}' TO N'{1}{2}.mdf', ", QuoteLiteral(sqlDatabase), QuoteLiteral(defaultDataPath), QuoteLiteral(sqlDatabase))
                                        + string.Format(@"MOVE N'{0}_log' TO N'{1}{2}_log.ldf', ", QuoteLiteral(sqlDatabase), QuoteLiteral(defaultDataPath), QuoteLiteral(sqlDatabase))
                                        + string.Format(@"NOUNLOAD,  REPLACE,  STATS = 5, RECOVERY");
                            cmd.CommandText = restoreText;
                            cmd.ExecuteNonQuery();
                            success = true;

                            if (_ActivateRanorexOutput) Report.Info(string.Format("Database {0}\\{1} restored succsessfully", masterConnection.Database, masterConnection.DataSource));
                        }
                        catch (Exception ex)
                        {
                            if (_ActivateRanorexOutput) Report.Failure(ex.Message);
                            throw new ArgumentException(ex.Message);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (_ActivateRanorexOutput) Report.Failure(string.Format("Could not connect to: {0}\\{1}", masterConnection.Database, masterConnection.DataSource));
                    throw new ArgumentException(e.Message);
                }
                finally
                {
                    // Disposes the connection inside the using block, which disposes it again on
                    // exit.
                    if (masterConnection != null) masterConnection.Dispose();
                }
            }
            return success;
        }
        
        /// <summary>
        /// Connects without an initial catalog, so the command must name its database or rely on
        /// the login's default. The caller's command is repointed to this connection and is not
        /// disposed here. After return it refers to a closed connection.
        /// </summary>
        public bool WriteToSQLDatabase(string host, string instance, string sqlDatabase,
                                        string integratedSecurity, string timeout, string sqlUser,
                                        string sqlUserPassword, SqlCommand sqlCommand)
        {
            bool success = false;
            var connectionString = CreateConnectionString(host, instance, "", integratedSecurity,
                                                          timeout, sqlUser, sqlUserPassword);
            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                try
                {
                    myConnection.Open();
                    if (myConnection.State == ConnectionState.Open)
                    {
                        if (_ActivateRanorexOutput) Report.Info(string.Format("Connected to: {0}\\{1}", myConnection.Database, myConnection.DataSource));
                        try
                        {
                            sqlCommand.Connection = myConnection;
                            sqlCommand.ExecuteNonQuery();
                            success = true;
                            if (_ActivateRanorexOutput) Ranorex.Report.Info(string.Format("Written to {0} \\ {1}", myConnection.Database, myConnection.DataSource));
                        }
                        catch (Exception ex)
                        {
                            if (_ActivateRanorexOutput) Report.Failure(ex.Message);
                            throw new ArgumentException(ex.Message);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (_ActivateRanorexOutput) Report.Failure(string.Format("Could not connect to: {0}\\{1}", myConnection.Database, myConnection.DataSource));
                    throw new ArgumentException(e.Message);
                }
            }
            return success;
        }
        /// <summary>
        /// Same flow as WriteToSQLDatabase, except that the caller provides the whole connection
        /// string, so it may set the catalog and security itself.
        /// </summary>
        public bool ConnectionStringWriteToSQLDatabase(string connectionString, SqlCommand sqlCommand)
        {
            bool success = false;
            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                try
                {
                    myConnection.Open();
                    if (myConnection.State == ConnectionState.Open)
                    {
                        if (_ActivateRanorexOutput) Report.Info(string.Format("Connected to: {0}\\{1}", myConnection.Database, myConnection.DataSource));
                        try
                        {
                            sqlCommand.Connection = myConnection;
                            sqlCommand.ExecuteNonQuery();
                            success = true;
                            if (_ActivateRanorexOutput) Ranorex.Report.Info(string.Format("Written to {0} \\ {1}", myConnection.Database, myConnection.DataSource));
                        }
                        catch (Exception ex)
                        {
                            if (_ActivateRanorexOutput) Report.Failure(ex.Message);
                            throw new ArgumentException(ex.Message);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (_ActivateRanorexOutput) Report.Failure(string.Format("Could not connect to: {0}\\{1}", myConnection.Database, myConnection.DataSource));
                    throw new ArgumentException(e.Message);
                }
            }
            return success;
        }
        /// <summary>
        /// Returns the first column of the first row. The value starts as a boxed 0, which is
        /// replaced by ExecuteScalar's result: null when there are no rows, or DBNull.Value when
        /// that column is SQL NULL. Callers must check for both before casting. Nothing is written
        /// to the report on success.
        /// </summary>
        public object ConnectionStringQuerySQLDatabase(string connectionString, SqlCommand sqlCommand)
        {
            object sqlOutput = 0;
            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                try
                {
                    myConnection.Open();
                    if (myConnection.State == ConnectionState.Open)
                    {
                        try
                        {
                            sqlCommand.Connection = myConnection;
                            sqlOutput= sqlCommand.ExecuteScalar();
                        }
                        catch (Exception ex)
                        {
                            if (_ActivateRanorexOutput) Report.Failure(ex.Message);
                            throw new ArgumentException(ex.Message);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (_ActivateRanorexOutput) Report.Failure(string.Format("Could not connect to: {0}\\{1}", myConnection.Database, myConnection.DataSource));
                    throw new ArgumentException(e.Message);
                }
            }
            return sqlOutput;
        }
    }

    /// <summary>
    /// Holds descriptive metadata for a test run as strings, including Date, which is kept as text
    /// with no parsing.
    /// </summary>
    public class TestSpecification
    {
        public string Tester { get; set; }
        public string Date { get; set; }
        public string ProductType { get; set; }
        public string TestType { get; set; }
        public string TestReason { get; set; }
        public string TestDefinition { get; set; }
        public string TestTarget { get; set; }
        public string  Description { get; set; }
        public string  Comment { get; set; }
        /// <summary>
        /// XmlSerializer writes this array as a LegendTestSpecification element, with one
        /// SpecificationDescription child per Legend entry.
        /// </summary>
        [XmlArrayItem(ElementName = "SpecificationDescription")]        
        [XmlArray("LegendTestSpecification")]
        public Legend[] Legend { get; set; }
        
        /// <summary>
        /// Builds a fresh array of nine label and explanation pairs, one per text property above.
        /// It does not assign the Legend property, so a caller wanting it serialized must set
        /// Legend to this result. The labels are display text and do not always match the property
        /// names: "Test goal" describes TestTarget and "Test description" describes Description.
        /// </summary>
        public Legend[] GetLegend()
        {
            return new List<Legend>()
            {
                new Legend(){ Name = "Tester", Description= "Name of the tester" },
                new Legend(){ Name = "Date", Description= "Starttime of the test" },
                new Legend(){ Name = "Product type", Description= "Type of product that was tested" },
                new Legend(){ Name = "Test type", Description= "Type of test" },
                new Legend(){ Name = "Test reason", Description= "Reason why the test was executed" },
                new Legend(){ Name = "Test definition", Description= "Explains the definition of the test" },
                new Legend(){ Name = "Test goal", Description= "Explains the goal of the test" },
                new Legend(){ Name = "Test description", Description= "Description of the test" },
                new Legend(){ Name = "Comment", Description= "Comments of the tester" }
            }.ToArray();
        }
    }
    /// <summary>
    /// One name and explanation pair used in TestSpecification's legend. Its two properties
    /// serialize as child elements under each SpecificationDescription.
    /// </summary>
    public class Legend
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
