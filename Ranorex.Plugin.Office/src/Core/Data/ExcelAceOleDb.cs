/*
 * Loads rows and worksheet names from Excel files through the ACE OLE DB provider. The OLE DB work
 * is done by a loader hosted through RemoteHostingService. The outer static class builds a SELECT
 * statement from the connector's sheet and range, gets or re-creates the cached IPC adapter, and
 * turns the returned strings into Column and Row objects. The nested ExcelAceOleDbLoader runs on
 * the hosted side. It opens a read-only connection, falling back to a temporary copy of the file.
 * It takes the first row as column names, drops empty rows and converts every value to an
 * invariant-culture string before returning it. Installed providers are read from the registry
 * once per registry view and cached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Runtime.ExceptionServices;
using Microsoft.Win32;
using Ranorex.Common.Types;
using Ranorex.Core.Remoting;
using Ranorex.Libs;
using Ranorex.Libs.Threading;
using NLog;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Data
{
    using Path = System.IO.Path;
    internal static class ExcelAceOleDb
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Providers in order of preference: GetAceProvider returns the first installed entry, so
        /// 16 wins over 15 and 15 over 12. Item1 is the provider name put into the connection
        /// string; Item2 is the CLSID looked up under HKEY_CLASSES_ROOT\CLSID.
        /// </summary>
        private static readonly Tuple<string, string>[] supportedACEProviders =
        {
            new Tuple<string, string> ("Microsoft.ACE.OLEDB.16.0", "{3BE786A2-0366-4F5C-9434-25CF162E475E}"),
            new Tuple<string, string> ("Microsoft.ACE.OLEDB.15.0", "{3BE786A1-0366-4F5C-9434-25CF162E475E}"),
            new Tuple<string, string> ("Microsoft.ACE.OLEDB.12.0", "{3BE786A0-0366-4F5C-9434-25CF162E475E}")
        };

        /// <summary>
        /// The registry lookup runs on the first read of Value, and its result is kept for the rest
        /// of the process, so a provider registered later is not seen.
        /// </summary>
        private static readonly Lazy<List<string>> installedX86ACEProviders =
            new Lazy<List<string>> (() => GetInstalledAceProviders (RegistryView.Registry32));
        
        private static readonly Lazy<List<string>> installedX64ACEProviders =
            new Lazy<List<string>> (() => GetInstalledAceProviders (RegistryView.Registry64));
        
        /// <summary>
        /// Passed as the OLE DB Services value of the connection string.
        /// </summary>
        private const int DisableAll = 0;
        /// <summary>
        /// Shared by all callers; OleDbLoader replaces it whenever its channel is no longer
        /// connected.
        /// </summary>
        private static IpcOleDbLoaderAdapter oleDbLoader;

        sealed class IpcOleDbLoaderAdapter
        {
            private readonly RemoteHostingService.IpcProxy proxy;

            internal IpcOleDbLoaderAdapter(RemoteHostingService.IpcProxy proxy)
            {
                this.proxy = proxy;
            }

            /// <summary>
            /// Calls LoadTableDataIpc on the hosted loader by name. Cell values arrive already
            /// converted to strings, so every entry of rowValues is a string. A null row set
            /// becomes an empty array so callers can still enumerate it.
            /// </summary>
            public void LoadTableData(string resolvedFileName, string commandText, out string[] columnValues, out object[][] rowValues, out int rowCount)
            {
                var tableData =
                    proxy.CallMethod<ExcelAceOleDbLoader.TableData>("LoadTableDataIpc", resolvedFileName, commandText);
                columnValues = tableData.ColumnValues;
                
                rowValues = tableData.RowValues == null
                    ? new object[0][]
                    : (from row in tableData.RowValues
                        select row.ToArray()).ToArray();
                
                rowCount = tableData.RowCount;
            }

            public string[] GetSchemaWorkSheetNames(string fileName)
            {
                return proxy.CallMethod<string[]>("GetSchemaWorkSheetNames", fileName);
            }
        }

        private static IpcOleDbLoaderAdapter OleDbLoader
        {
            get
            {
                // Picks x64 whenever any 64-bit provider is registered, otherwise x86, so the
                // hosted loader runs with a bitness for which a provider exists.
                TargetCPU TargetCpu()
                {
                    return installedX64ACEProviders.Value.Any()
                        ? TargetCPU.Pinned_X64
                        : TargetCPU.Pinned_X86;
                }
                
                // The cached adapter is reused only while the channel under the key
                // "ExcelAceOleDb" is still connected.
                if (oleDbLoader != null &&
                    RemoteHostingService.IsChannelConnected(TargetCpu(), "ExcelAceOleDb"))
                {
                    return oleDbLoader;
                }
                
                // Creates a new hosted ExcelAceOleDbLoader, identified by its full type name and
                // assembly name, on the persistent channel key, and caches the adapter for later
                // calls.
                oleDbLoader = new IpcOleDbLoaderAdapter(
                    RemoteHostingService.CreateHostedInstance(
                                                           $@"{typeof(ExcelAceOleDbLoader).FullName}, {typeof(ExcelAceOleDbLoader).Assembly.GetName().Name}",
                                                           targetCPU: TargetCpu(),
                                                           channelPersistenceKey: "ExcelAceOleDb"));
                
                return oleDbLoader;
            }
        }

        /// <summary>
        /// True if either registry view has any supported provider; GetAceProvider can still throw
        /// in a process whose bitness has none.
        /// </summary>
        internal static bool IsAceOleDbInstalled()
        {
            return installedX86ACEProviders.Value.Any() ||
                   installedX64ACEProviders.Value.Any();
        }

        internal static void LoadData(ExcelDataConnector excelDataConnector, ColumnCollection columns, RowCollection rows, out Int32 rowCount)
        {
            var commandText = GetCommandText(excelDataConnector);
            LoadData(excelDataConnector.ResolvedFileName, commandText, columns, rows, out rowCount);
        }

        /// <summary>
        /// Appends to the given collections rather than replacing them. The first sheet row has
        /// already become the column names, so rowCount counts only the remaining non-empty rows.
        /// Failures are logged as warnings and rethrown with their original stack.
        /// </summary>
        internal static void LoadData(string FileName, string CommandText, ColumnCollection columns, RowCollection rows, out Int32 rowCount)
        {
            try
            {
                string[] columnNames;
                object[][] rowValues;
                
                OleDbLoader.LoadTableData(FileName, CommandText, out columnNames, out rowValues, out rowCount);

                columns.AddRange(from v in columnNames select new Column(v));
                rows.AddRange(from v in rowValues select new Row(v));
            }
            catch (Exception ex)
            {
                logger.Warn(ex);
                throw;
            }
        }

        /// <summary>
        /// Names come back without the trailing '$' and surrounding quotes; see
        /// GetSchemaWorkSheetNames for which schema entries count as worksheets.
        /// </summary>
        internal static IList<string> GetWorkSheetNames(string fileName)
        {
            var worksheetNames = OleDbLoader.GetSchemaWorkSheetNames(fileName);
            return worksheetNames.ToList();
        }

        /// <summary>
        /// Example: sheet "Data" with the auto range gives SELECT * FROM [Data$]; with range
        /// "A1:C10" it gives [Data$A1:C10]. A range containing '!' is used exactly as written, with
        /// no sheet prefix.
        /// </summary>
        private static string GetCommandText(ExcelDataConnector excelDataConnector)
        {
            bool IsGlobalRangeName(ExcelDataConnector connector)
            {
                return connector.WorksheetRange.Contains('!');
            }
            
            string selectedWorkSheet;
            
            if (excelDataConnector.WorksheetRange == ExcelDataConnector.AutoRangeLocalizedString)
            {
                selectedWorkSheet = excelDataConnector.WorksheetName + "$";
            }
            else
            {
                selectedWorkSheet = IsGlobalRangeName(excelDataConnector) ? 
                    excelDataConnector.WorksheetRange : 
                    excelDataConnector.WorksheetName + "$" + excelDataConnector.WorksheetRange;
            }
            
            return "SELECT * FROM [" + selectedWorkSheet + "]";
        }

        private static List<string> GetInstalledAceProviders(RegistryView view)
        {
            return supportedACEProviders
                .Where(t => ProviderExists(view,t.Item2))
                .Select(t => t.Item1)
                .ToList();
        }

        /// <summary>
        /// Checks only that HKEY_CLASSES_ROOT\CLSID\{clsId} exists in the given registry view.
        /// </summary>
        private static bool ProviderExists(RegistryView view, string clsId)
        {
            var root = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, view);
            var clsidKey = root?.OpenSubKey("CLSID", false);
            var typeKey = clsidKey?.OpenSubKey(clsId, false);
            return typeKey != null;
        }

        /// <summary>
        /// Uses the provider list for the bitness of the process running this code, which for the
        /// hosted loader is the CPU chosen in OleDbLoader. Matching ignores case and follows the
        /// preference order of supportedACEProviders.
        /// </summary>
        internal static string GetAceProvider()
        {
            var installedProviders =
                Environment.Is64BitProcess
                    ? installedX64ACEProviders.Value
                    : installedX86ACEProviders.Value;

            var firstMatch = supportedACEProviders
                .FirstOrDefault(pn => installedProviders.Contains(pn.Item1, StringComparer.OrdinalIgnoreCase));

            if (firstMatch == null)
            {
                throw new NotSupportedException("The 'Microsoft.ACE.OLEDB' provider (version 12, 15, or 16) is not registered on the local machine.");
            }

            return firstMatch.Item1;
        }

        /// <summary>
        /// Used in conjunction with <see cref="M:Ranorex.Core.Data.ExcelAceOleDb.IpcOleDbLoaderAdapter.LoadTableData"/>
        /// because both proxy and host need to execute the same versioned assembly
        /// </summary>
        internal sealed class ExcelAceOleDbLoader
        {
            /// <summary>
            /// Result returned over the channel: column names, each row's values as strings, and
            /// the row count.
            /// </summary>
            public sealed class TableData
            {
                public string[] ColumnValues { get; set; }
                public string[][] RowValues { get; set; } 
                public int RowCount { get; set; }
            }

            /// <summary>
            /// Every cell value, numbers and dates included, is converted with the invariant
            /// culture, so 1.5 becomes "1.5" whatever the host's culture is.
            /// </summary>
            public TableData LoadTableDataIpc(string resolvedFileName, string commandText)
            {
                string[] columnValues;
                object[][] rowValues;
                int rowCount;
                
                LoadTableDataCore(resolvedFileName, commandText, out columnValues, out rowValues, out rowCount);

                return new TableData {
                                            ColumnValues = columnValues,
                                            RowValues = rowValues.Select(row => 
                                                                                  row.Select(v => 
                                                                                                    Convert.ToString(v, CultureInfo.InvariantCulture)).ToArray()).ToArray(),
                                            RowCount = rowCount
                };
            }
            
            /// <summary>
            /// The reader is read in a single pass: LoadColumns consumes the first row and LoadRows
            /// continues from the second. CloseConnection closes the connection together with the
            /// reader, and the outer using still disposes it, which also deletes a temporary copy
            /// if one was opened.
            /// </summary>
            private static void LoadTableDataCore(string resolvedFileName, string commandText, out string[] columnValues, out object[][] rowValues, out int rowCount)
            {
                using (var connection = GetOpenDbExcelConnection(resolvedFileName))
                {
                    logger.Debug("Loading excel data using " + GetAceProvider() + " provider.");
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = commandText;
                        using (var reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection))
                        {
                            columnValues = LoadColumns(reader);
                            var tmpRowValues = LoadRows(reader);
                            rowValues = tmpRowValues.ToArray();
                            rowCount = tmpRowValues.Count;
                        }
                    }
                }
            }

            public string[] GetSchemaWorkSheetNames(string fileName)
            {
                IEnumerable<string> GetWorkSheetNames(IEnumerable<DataRow> schemaRows)
                {
                    bool IsAtomicWorkSheetName(string sn)
                    {
                        // Worksheets are listed as Sheet1$ or, when quoted, as 'My Sheet$';
                        // entries without that ending are skipped.
                        return sn.EndsWith("$") || sn.EndsWith("$'");
                    }
                    
                    string GetAtomicWorkSheetName(string sn)
                    {
                        // Unquoted names lose the final '$' ("Sheet1$" becomes "Sheet1"); quoted
                        // names lose the leading quote and the last two characters ("'My Sheet$'",
                        // length 11, becomes Substring(1, 8) = "My Sheet").
                        return !sn.StartsWith("'") ? 
                            sn.Substring(0, sn.Length-1) : 
                            sn.Substring(1, sn.Length-3);
                    }
                    
                    return
                                from r in schemaRows
                                    let value = r["TABLE_NAME"].ToString()
                                where IsAtomicWorkSheetName(value)
                                select GetAtomicWorkSheetName(value);
                }

                var schemaRows = GetExcelSchema(fileName).Rows.Cast<DataRow>();
                IEnumerable<string> uniqueWorkSheetNames = GetWorkSheetNames(schemaRows);
                return uniqueWorkSheetNames.ToArray();
            }

            /// <summary>
            /// Reads the first row and uses its values as column names, since the connection sets
            /// HDR=No. An empty sheet gives an empty array.
            /// </summary>
            private static string[] LoadColumns(IDataReader reader)
            {
                IEnumerable<string> ToColumns(IEnumerable<object> objects)
                {
                    // count is captured by the lambda and advances for every value, named or not,
                    // so it tracks the 1-based position: "Id", "", "Name" become Id, Column2,
                    // Name. The sequence is enumerated once, by AddRange.
                    int count = 1;
                    return objects.Select(o =>
                        {
                            var value = Convert.ToString(o, CultureInfo.InvariantCulture);
                            
                            if(value.IsNullOrEmpty())
                            {
                                value = $"Column{count}";
                            }
                            
                            count++;
                            return value;
                        });
                }

                var columns = new List<string>();
                if (!reader.Read())
                {
                    return columns.ToArray();
                }

                var firstRow = new object[reader.FieldCount];
                reader.GetValues(firstRow);
                columns.AddRange(ToColumns(firstRow));
                return columns.ToArray();
            }

            /// <summary>
            /// The connection is disposed on return; the schema DataTable that is returned does not
            /// depend on it.
            /// </summary>
            private static DataTable GetExcelSchema(string resolvedFileName)
            {
                using(var conn = GetOpenDbExcelConnection(resolvedFileName))
                {
                    return conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                }
            }

            /// <summary>
            /// HasRows covers the whole result, including the row LoadColumns already consumed. A
            /// sheet with only one row therefore passes this check, and the loop then returns an
            /// empty list.
            /// </summary>
            private static List<object[]> LoadRows(DbDataReader reader)
            {
                if (!reader.HasRows)
                {
                    return new List<object[]>(0);
                }
                
                var rows = new List<object[]>(1000);
                int fieldsCount = reader.FieldCount;

                while (reader.Read())
                {
                    var values = new object[fieldsCount];
                    reader.GetValues(values);

                    if (values.Any())
                    {
                        // Rows whose values are all DBNull, null or empty strings are dropped, so
                        // they count toward neither the rows nor rowCount.
                        bool isEmptyRow = values.All(v => v is DBNull || v == null || v.ToString().IsEmpty());
                        if (!isEmptyRow)
                        {
                            rows.Add(values);
                        }
                    }
                }
                
                return rows;
            }

            /// <summary>
            /// HandleProcessCorruptedStateExceptions lets the catch below also see corrupted-state
            /// exceptions thrown while opening, so those failures fall back to a copy as well.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            [SecurityCritical]
            private static OleDbConnection GetOpenDbExcelConnection(string resolvedFileName)
            {
                // HDR=No keeps the first sheet row in the data, where LoadColumns reads it as
                // column names.
                var connBuilder =
                    new OleDbConnectionStringBuilder
                    {
                        Provider = GetAceProvider(),
                        DataSource = resolvedFileName,
                        OleDbServices = DisableAll,
                        
                        // M = Macro Option
                        // HDR = Has Headers?
                        // IMEX = 1 makes sure mixed data loaded as TEXT
                        ["Extended Properties"] = "Excel 12.0 Macro; HDR=No; IMEX=1; ReadOnly=true"
                    };
                

                OleDbConnection conn = null;
                try
                {
                    conn = new OleDbConnection(connBuilder.ConnectionString);
                    conn.Open();
                }
                catch (Exception connOpenEx)
                {
                    logger.Warn(connOpenEx, "Failed open connection to excel file. An attempt will be made to open a copy.");

                    // The failed connection is disposed before the copy is tried.
                    conn?.Dispose();
                    conn = TryOpenCopyOfFile(connBuilder, resolvedFileName);
                }
                
                return conn;
            }
            
            /// <summary>
            /// Copies the file under a unique name in the temp directory and opens the copy with
            /// the same connection settings. A failed copy attempt is retried after a one-second
            /// pause, overwriting any earlier partial copy. If opening the copy fails, the copy is
            /// deleted and the exception rethrown. Otherwise the copy is deleted when the returned
            /// connection is disposed.
            /// </summary>
            private static OleDbConnection TryOpenCopyOfFile(OleDbConnectionStringBuilder connBuilder, string resolvedFileName)
            {
                //Locate empty space
                var sourceFile = AbsoluteFilePath.FromString(resolvedFileName);
                var tempDir = AbsoluteDirPath.FromString(Path.GetTempPath());
                var tempExcelFile = AbsoluteFilePath.WithPath(tempDir)
                    .AndFile(FileSystem.CreateUniqueFileName(tempDir, sourceFile.File.Name, sourceFile.File.Extension))
                    .ToString();
                
                //Keep trying while file system is releasing locks until 20sec passed or we create the file
                var sw = SafeWatch.StartNew();
                while(sw.Elapsed.Seconds < 20)
                {
                    try
                    {
                        File.Copy(resolvedFileName, tempExcelFile, true);
                        
                        break;
                    }
                    catch (Exception copyEx)
                    {
                        ThreadOps.TracedSleep(TimeSpan.FromSeconds(1));
                        logger.Warn (copyEx, "Failed to open excel file. Attempting to open a copy.");
                    }
                }
                
                connBuilder.DataSource = tempExcelFile;

                OleDbConnection conn;
                try
                {
                    conn = new OleDbConnection(connBuilder.ConnectionString);
                    
                    conn.Open();
                }
                catch (Exception connOpenEx)
                {
                    FileSystem.TryDeleteFile(tempExcelFile);
                    logger.Error (connOpenEx, "Failed open connection to the copy of the excel file.");
                    throw;
                }
                
                // After deleting the copy, the handler unsubscribes itself from the connection.
                EventHandler onDisposed = null;
                onDisposed = (s, e) =>
                                       {
                                            FileSystem.TryDeleteFile(tempExcelFile);
                                            conn.Disposed -= onDisposed;
                                       };
                conn.Disposed += onDisposed;

                return conn;
            }
        }
    }
}
