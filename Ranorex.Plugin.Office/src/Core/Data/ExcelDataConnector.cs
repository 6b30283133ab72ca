using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Libs.Xml;
using Ranorex.Plugin;
using ExcelDataLoadingPreference = Ranorex.Core.Configuration.ExcelDataLoadingPreference;

namespace Ranorex.Core.Data
{
    using Path = System.IO.Path;
    /// <summary>
    /// DataConnector which loads data from Excel files.
    /// </summary>
    public class ExcelDataConnector : FileDataConnector
    {
        #region static members
        /// <summary>
        /// The <see cref="T:Ranorex.Core.Data.XmlDataFactory" /> identifier, which is also used as serialization key.
        /// </summary>
        public static readonly string FactorySerializationKey = typeof(ExcelDataConnector).FullName;
        /// <summary>
        /// Localized text which stands for the automatically determined range.
        /// </summary>
        public static readonly string AutoRangeLocalizedString = Properties.Resources.AutoRangeText;
        private static readonly NLog.Logger logger = LoggerFactory.Get();
        /// <summary>
        /// Cached result of whether Excel can be accessed on this machine.
        /// </summary>
        private static readonly Lazy<bool> excelInstalled = new Lazy<bool>(CanAccessExcel);

        /// <summary>
        /// Returns a value indicating whether workSheetName is the name of one of the available work sheets in a workbook.
        /// </summary>
        public static bool IsWorkSheetValid(string workbookFilename, string workSheetName)
        {           
            if (!UseExcel())
            {
                try
                {
                    return ExcelAceOleDb.GetWorkSheetNames(workbookFilename).Contains(workSheetName);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            // Relative names are resolved against the data file location and made absolute before
            // the workbook is opened.
            workbookFilename = Path.GetFullPath(ResolveFilename(workbookFilename));
            using (new Ranorex.Plugin.OfficeCallContext())
            {
                try
                {
                    using (var workbookContext = GetWorkbookContext(workbookFilename))
                    {
                        return GetOpenWorkSheet(workbookContext.Workbook, workSheetName) != null;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns a value indicating whether the workbookFilename is a valid Excel workbook.
        /// </summary>
        public static bool IsWorkBookValid(string workbookFilename)
        {
            try
            {
                if (UseExcel())
                {
                    using (GetWorkbookContext(workbookFilename))
                    {
                        //will throw an exception if workbook context is not available.
                    }
                }
                else
                    ExcelAceOleDb.GetWorkSheetNames(workbookFilename);
            }
            catch(Exception ex)
            {
                // The lambda defers formatting the exception until the warning is actually logged.
                logger.Warn(() => ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a value indicating whether range is a valid range in the workSheetName Worksheet of the workbookFilename workbook.
        /// </summary>
        public static bool IsRangeValid(string workbookFilename, string workSheetName, string range)
        {
            // The automatic range always counts as valid, without the file ever being opened.
            if (range == AutoRangeLocalizedString)
                return true;
            workbookFilename = Path.GetFullPath(ResolveFilename(workbookFilename));
            if (!UseExcel())
            {
                try
                {
                    // On the ACE path, the only check is a full load of the range. A range is
                    // valid exactly when that load succeeds, so this can be slow for large sheets.
                    var conn = new ExcelDataConnector(Path.GetFileName(workbookFilename), workbookFilename, workSheetName, range, CheckState.Unchecked);
                    ColumnCollection columns;
                    RowCollection rows;
                    conn.LoadData(out columns, out rows);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            using (new Ranorex.Plugin.OfficeCallContext())
            {
                using (var workbookContext = GetWorkbookContext(workbookFilename))
                {
                    var ws = GetOpenWorkSheet(workbookContext.Workbook, workSheetName);
                    try
                    {
                        if (range == AutoRangeLocalizedString)
                        {
                            // try to fetch UsedRange via Excel interop API
                            var xlRange = ws.UsedRange;
                        }
                        else
                        {
                            // try to fetch range either by name or by coordinates via Excel interop API
                            var xlRange = ws.get_Range(range);
                        }

                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether Excel is installed .
        /// </summary>
        public static bool IsExcelInstalled()
        {
            return excelInstalled.Value;
        }

        /// <summary>
        /// Obtain a list of existing range names in the specified worksheet (<paramref name="workSheetName"/>)
        /// </summary>
        [SuppressMessage("Microsoft.CSharp", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static IList<string> GetWorkSheetRangeNames(string workbookFilename, string workSheetName,
            bool searchForEffective)
        {
            // The automatic range always comes first. On the ACE path it is the only entry,
            // because range names are only read through Excel.
            var ranges = new List<string>(){AutoRangeLocalizedString};
            if (!UseExcel())
                return ranges;

            workbookFilename = Path.GetFullPath(ResolveFilename(workbookFilename));
            using (new Ranorex.Plugin.OfficeCallContext())
            {
                using (var workbookContext = GetWorkbookContext(workbookFilename))
                {
                    var sheet = GetOpenWorkSheet(workbookContext.Workbook, workSheetName);

                    Microsoft.Office.Interop.Excel.Range usedRange;
                    if (searchForEffective)
                    {
                        usedRange = sheet.UsedRange;
                        // Offers both the full columns of the used area and the used area itself
                        // as ready-made addresses.
                        ranges.Add(ExcelRangeFlavorElement.GetRangeAddress(usedRange.EntireColumn));
                        ranges.Add(ExcelRangeFlavorElement.GetRangeAddress(usedRange));
                    }

                    var workBookNames = workbookContext.Workbook.Names;
                    // Interop collections are 1-based, so the loop runs from 1 to Count inclusive.
                    for (var i = 1; i < workBookNames.Count + 1; i++)
                    {
                        try
                        {
                            var name = workBookNames.Item(i);
                            // Only names pointing into this sheet are kept. Names whose
                            // RefersToRange cannot be read throw, and are logged and skipped
                            // without ending the loop.
                            if (name.RefersToRange.Worksheet.Name == sheet.Name)
                            {
                                ranges.Add(name.Name);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(() => "Failed to get ranges from Workbook names: \n" + ex?.ToString());
                        }
                    }
                    var ii = sheet.Names.Count + 1;
                    for (var j = 1; j < ii; j++)
                    {
                        try
                        {
                            //try to fetch worksheet ranges
                            var worksheetName = sheet.Names.Item(j);
                            if (worksheetName.RefersToRange != null)
                            {
                                ranges.Add(worksheetName.Name);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(() => "Failed to get ranges from Worksheet names: \n" + ex?.ToString());
                        }
                    }
                }

                return ranges;
            }
        }

        /// <summary>
        /// Obtain a list of existing worksheets in the specified <paramref name="workbookFilename"/>.
        /// </summary>
        public static IList<string> GetWorkSheetNames(string workbookFilename)
        {
            if (!UseExcel())
                return ExcelAceOleDb.GetWorkSheetNames(workbookFilename);

            workbookFilename = Path.GetFullPath(ResolveFilename(workbookFilename));
            using (new Ranorex.Plugin.OfficeCallContext())
            {
                var sheetNames = new List<string>();
                using (var workbookContext = GetWorkbookContext(workbookFilename))
                {
                    var wbs = workbookContext.Workbook.Worksheets;
                    // Worksheets is 1-based as well.
                    for (var i = 1; i < wbs.Count + 1; i++)
                    {
                        sheetNames.Add(((Microsoft.Office.Interop.Excel.Worksheet)wbs[i]).Name);
                    }
                }

                return sheetNames;
            }
        }

        /// <summary>
        /// Get the name of the currently active worksheet.
        /// </summary>
        public static string GetActiveWorkSheetName(string workbookFilename)
        {
            // The active sheet can only be read through Excel. No fallback exists for the ACE
            // path.
            if (!UseExcel())
                throw new InvalidOperationException("GetActiveWorkSheetName requires Excel to be installed.");

            workbookFilename = Path.GetFullPath(ResolveFilename(workbookFilename));
            using (new Ranorex.Plugin.OfficeCallContext())
            {
                String name = null;
                using (var workbookContext = GetWorkbookContext(workbookFilename))
                {
                    var workSheet = (Microsoft.Office.Interop.Excel.Worksheet)(workbookContext.Workbook.ActiveSheet);
                    name = workSheet.Name;
                }

                return name;
            }
        }

        /// <summary>
        /// Get an <see cref="IWorkbookContext"/> instance from a valid file path.
        /// </summary>
        public static IWorkbookContext GetWorkbookContext(string filename)
        {
            // Returns null whenever Excel is not used, so callers must check UseExcel first or
            // handle null.
            if (!UseExcel())
                return null;
            return new WorkbookContext(filename);
        }

        /// <summary>
        /// Close the currently open Excel instance associated with the specified workbook
        /// </summary>
        public static void CloseWorkBook(IWorkbookContext workbookContext)
        {
            // Null is accepted because GetWorkbookContext returns null when Excel is not used.
            if(workbookContext == null) { return; }
            ((WorkbookContext)workbookContext).Close();
            // Close runs before Dispose. The cast above only accepts contexts created by
            // GetWorkbookContext.
            workbookContext.Dispose();
        }

        /// <summary>
        /// Chosen excel loading preference (from settings)
        /// </summary>
        internal static ExcelDataLoadingPreference LoadingPreference
        {
            get
            {
                // In studio mode the configured preference is ignored and Auto is always used.
                return Core.BaseServices.Ide.IsStudioMode
                    ? ExcelDataLoadingPreference.Auto
                    : Configuration.Current.ExcelDataLoading.LoadingPreference;
            }
        }

        /// <summary>
        /// Checks that the components required by the chosen loading preference are available.
        /// </summary>
        /// <param name="resolvedFileName">Resolved name of the Excel file, used in error messages.</param>
        internal static void ValidateLoadingPreference(string resolvedFileName)
        {
            switch (LoadingPreference)
            {
                case ExcelDataLoadingPreference.RequireExcel:
                    if (!IsExcelInstalled())
                        throw new RanorexException("Failed to load Excel file (" + resolvedFileName + "). "
                            + $"Excel is not installed. The configured excel data loading preference ({LoadingPreference}) requires Excel to be installed.");
                    break;
                case ExcelDataLoadingPreference.RequireAceOleDb:
                    if (!ExcelAceOleDb.IsAceOleDbInstalled())
                        throw new RanorexException("Failed to load Excel file (" + resolvedFileName + "). The 'Microsoft Access Database Engine' (version 2010 or higher) is not installed on the local machine. "
                            + $"The configured excel data loading preference ({LoadingPreference}) requires Microsoft.ACE.OLEDB to be installed.");
                    break;
            }

            // Runs for every preference after the specific checks. This is what rejects Auto and
            // PreferAceOleDb when neither loader is installed.
            if (!ExcelAceOleDb.IsAceOleDbInstalled() && !IsExcelInstalled())
                throw new RanorexException("Failed to load Excel file (" + resolvedFileName + "). Excel or the 'Microsoft Access Database Engine' (version 2010 or higher) must be installed.");
        }


        #endregion

        #region member fields

        private readonly object sync = new object();

        #endregion

        #region Construction
        /// <summary>
        /// The XML always stores this fixed text, while the in-memory value is the localized one.
        /// Init and GetXMLNodeDerived convert between the two, so files stay readable under any UI
        /// language.
        /// </summary>
        private const string AutoRange = "Auto-Range";
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="node">XmlNode which is used to set the state of the instance.</param>
        public ExcelDataConnector(XmlNode node)
            : base(node)
        {
            // Read-only because StoreDataImpl always throws.
            IsReadOnly = true;

            Init(
                node.Get("filename", String.Empty),
                node.Get("worksheetname", String.Empty),
                node.Get("worksheetrange", String.Empty),
                node.Get("includefile", CheckState.Checked));
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the DataConnector instance.</param>
        /// <param name="fileName">Name of the data file.</param>
        /// <param name="worksheetName">Name of the worksheet inside which the database table searched for.</param>
        /// <param name="worksheetRange">Range of cells.</param>
        /// <param name="includeFile">Set where full excel file should be taken as data input.</param>
        public ExcelDataConnector(string name, string fileName, string worksheetName, string worksheetRange,
            CheckState includeFile)
            : base(name, true)
        {
            Init(fileName, worksheetName, worksheetRange, includeFile);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the name of the XML element which should be used in the XML data file.
        /// </summary>
        /// <value>The name of the XML element which should be used in the XML data file.</value>
        public override string XmlIdentifier
        {
            get { return FactorySerializationKey; }
        }

        ///<summary>
        ///Name of the worksheet in which the database table searched for.
        ///</summary>
        public string WorksheetName { get; set; }

        ///<summary>
        ///Name of the range of cells.
        ///</summary>
        public string WorksheetRange { get; set; }

        ///<summary>
        ///Specified if data is taken only from the table or also from headers.
        ///</summary>
        public override CheckState IncludeFile { get; set; }

        #endregion

        #region Property Overrides

        /// <summary>
        /// Writes the current state of the DataConnector to the specified XML node.
        /// </summary>
        /// <param name="node">XmlNode which is used to store the current state of the instance.</param>
        protected override void GetXMLNodeDerived(XmlNode node)
        {
            node.AddAttribute("filename", FileName);
            node.AddAttribute("worksheetname", WorksheetName);
            if (WorksheetRange == AutoRangeLocalizedString)
            {
                node.AddAttribute("worksheetrange", AutoRange);
            }
            else
            {
                node.AddAttribute("worksheetrange", WorksheetRange);
            }

            node.AddAttribute("includefile", IncludeFile.ToString());
        }

        #endregion

        #region Data loading

        /// <summary>
        /// Loads columns.
        /// </summary>
        protected override void LoadColumnsImpl(out ColumnCollection columns)
        {
            int rowCount;
            RowCollection rows;
            LoadDataInternal(false, out columns, out rows, out rowCount);
        }

        /// <summary>
        /// Loads columns and rowCount
        /// </summary>
        protected override void LoadColumnsImpl(out ColumnCollection columns, out int rowCount)
        {
            RowCollection rows;
            LoadDataInternal(false, out columns, out rows, out rowCount);
        }

        /// <summary>
        /// Loads data.
        /// </summary>
        protected override void LoadDataImpl(out ColumnCollection columns, out RowCollection rows)
        {
            int rowCount;
            LoadDataInternal(true, out columns, out rows, out rowCount);
        }

        /// <summary>
        /// Stores the columns and rows to DataFile.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="rows"></param>
        protected override void StoreDataImpl(ColumnCollection columns, RowCollection rows)
        {
            //Excel connector does not support writing data => should not be called
            throw new NotSupportedException("The " + typeof(ExcelDataConnector).Name + " does not support write access.");
        }

        #endregion

        #region Helper methods

        private static bool UseExcel()
        {
            var loadingPreference = LoadingPreference;
            // && binds tighter than ||. The result is true for Auto with Excel present, and for
            // RequireExcel even when Excel is missing. It is false for PreferAceOleDb, so these
            // static helpers take the ACE path there even when ACE is not installed, unlike
            // LoadDataInternal.
            return loadingPreference == ExcelDataLoadingPreference.Auto && IsExcelInstalled()
                || loadingPreference == ExcelDataLoadingPreference.RequireExcel;
        }

        private static string GetStringFromValue(object newObjVal)
        {
            // Invariant culture keeps numbers independent of the machine locale, so 1.5 always
            // becomes "1.5". A null cell becomes an empty string.
            return newObjVal != null ? Convert.ToString(newObjVal, CultureInfo.InvariantCulture) : String.Empty;
        }

        /// <summary>
        /// Starts the spreadsheet application through COM and quits it at once. Any failure,
        /// including a missing registration, counts as not installed.
        /// </summary>
        private static bool CanAccessExcel()
        {
            try
            {
                // check if Excel Type library is deployed on the system
#pragma warning disable 618
                var xlApp = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
#pragma warning restore 618
                // connections doesn't have to be disposed here since nothing else was attached
                xlApp.Quit();
                // Releases the COM wrapper right away instead of leaving it to finalization.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(xlApp);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static Microsoft.Office.Interop.Excel.Worksheet GetOpenWorkSheet(Microsoft.Office.Interop.Excel.Workbook wb, string worksheetName)
        {
            try
            {
                // Any lookup failure, including a bad name, becomes the same RanorexException
                // about a missing worksheet.
                return wb.Worksheets[worksheetName];
            }
            catch (Exception)
            {
                throw new RanorexException("The selected worksheet does not exist. Please select another worksheet.");
            }
        }

        private void Init(string fileName, string worksheetName, string worksheetRange,
            CheckState includeFile)
        {
            IncludeFile = includeFile;
            FileName = fileName;
            WorksheetName = worksheetName;
            if (worksheetRange == AutoRange)
            {
                WorksheetRange = AutoRangeLocalizedString;
            }
            else
            {
                WorksheetRange = worksheetRange;
            }
        }

        /// <summary>
        /// Inner Method for two load methods.
        /// </summary>
        /// <param name="loadRowData">Load row data? Otherwise, just load columns.</param>
        void LoadDataInternal(bool loadRowData, out ColumnCollection columns, out RowCollection rows, out int rowCount)
        {
            // Serializes loads on one instance. This also covers the WorksheetRange write in
            // LoadFromExcel. The static helpers are not guarded by this lock.
            lock (sync)
            {
                // call internal loading
                base.LoadDataImpl(out columns, out rows);

                // make sure that the file exists
                var resolvedFileName = ResolvedFileName;
                if (!File.Exists(resolvedFileName))
                    throw new RanorexException("The Excel file with name '" + resolvedFileName + "' could not be found.");

                // Runs after the existence check, so a missing file is reported as such rather
                // than as a missing loader. Both checks sit outside the try, so their exceptions
                // are not wrapped.
                ValidateLoadingPreference(ResolvedFileName);

                // The message is built in a lambda, so the costly full stack trace is only
                // captured when trace logging is enabled.
                logger.Trace(() => "Loading excel data. Filename: " + ResolvedFileName + " Stack Trace: " + new StackTrace(true)); // creates a full stack trace

                try
                {
                    // ACE OLE DB is used for PreferAceOleDb when it is installed, for Auto when
                    // Excel is missing, and always for RequireAceOleDb. Every other case,
                    // including PreferAceOleDb without ACE, loads through Excel.
                    // ValidateLoadingPreference has already ensured that at least one of the two
                    // is present.
                    if (LoadingPreference == ExcelDataLoadingPreference.PreferAceOleDb && ExcelAceOleDb.IsAceOleDbInstalled() ||
                        LoadingPreference == ExcelDataLoadingPreference.Auto && !IsExcelInstalled() ||
                        LoadingPreference == ExcelDataLoadingPreference.RequireAceOleDb)
                    {
                        ExcelAceOleDb.LoadData(this, columns, rows, out rowCount);
                        return;
                    }

                    LoadFromExcel(loadRowData, columns, rows, out rowCount);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Failed to load Excel data from file: " + ResolvedFileName);
                    // Every failure inside the loaders reaches the caller as a RanorexException,
                    // with the original as inner exception.
                    throw new RanorexException("Failed to load Excel data.", ex);
                }
            }
        }

        private void LoadFromExcel(bool loadRowData, ColumnCollection columns, RowCollection rows, out int rowCount)
        {
            using (new Ranorex.Plugin.OfficeCallContext())
            {
                IWorkbookContext workbookContext = null;
                try
                {
                    workbookContext = new WorkbookContext(ResolvedFileName);
                    var wb = workbookContext.Workbook;
                    var app = wb.Application;
                    var ws = GetOpenWorkSheet(wb, WorksheetName);

                    var usedRange = ws.UsedRange;
                    Microsoft.Office.Interop.Excel.Range range = null;
                    if (!String.IsNullOrEmpty(WorksheetRange))
                    {
                        if (WorksheetRange == AutoRangeLocalizedString)
                        {
                            range = GetEffectiveUsedRange(usedRange);

                        }
                        else
                        {
                            range = ws.get_Range(WorksheetRange);
                        }
                    }
                    else
                    {
                        // With no range configured, only cell A1 is read, and its address is
                        // written back to WorksheetRange. A later save of this connector therefore
                        // persists that address instead of an empty value.
                        range = ws.Cells[1, 1];
                        WorksheetRange = ExcelRangeFlavorElement.GetRangeAddress(range);
                    }
                    // Clips the chosen range to the cells the sheet actually uses. The
                    // intersection is skipped when the chosen range is already the used range.
                    var range2 = range == usedRange ? range : app.Intersect(range, usedRange);

                    // The first row holds the column names, so it is not counted. A 5-row range
                    // gives 4 data rows, and a single-row range gives 0.
                    rowCount = Math.Max(range2.Rows.Count - 1, 0);

                    // The top row always contains the column names

                    var firstRow = range2.Rows[1];
                    // Value gives a 1-based two-dimensional array for a multi-cell range and a
                    // single value for one cell. That is why both shapes are handled here and in
                    // the row loop.
                    var rowVals = firstRow.Value as object[,];
                    if (rowVals != null)
                    {
                        var colCount = rowVals.GetLength(1);
                        for (var i = 1; i <= colCount; i++)
                        {
                            var result = GetStringFromValue(rowVals[1, i]);
                            if (String.IsNullOrEmpty(result))
                            {
                                // Blank header cells get a name from their 1-based position, so a
                                // blank third header becomes "Column3".
                                result = "Column" + i;
                            }

                            columns.Add(new Column(result, columns));
                        }
                    }
                    else
                    {
                        var result = GetStringFromValue(firstRow.Value);
                        if (String.IsNullOrEmpty(result))
                        {
                            result = "Column1";
                        }

                        columns.Add(new Column(result, columns));
                    }


                    // Frozen before the early return, so column-only loads also get a read-only
                    // collection.
                    columns.MakeReadOnly();

                    // Stop here if we only need the columns
                    if (columns.Count == 0 || !loadRowData || rowCount < 1)
                        return;

                    var rowRange = range2.Rows;
                    // preload 100 lines at a time...
                    var todo = rowCount;

                    while (todo > 0)
                    {
                        // Rows of range2 are numbered from 1, and row 1 is the header, so data
                        // starts at row 2. With rowCount 250, the chunks are rows 2:101, 102:201
                        // and 202:251.
                        var sRow = rowCount - todo + 2;
                        // At most 100 rows are read per interop call. With 250 rows, the chunk
                        // sizes are 100, 100 and 50.
                        var bulkLength = Math.Min(100, todo);
                        todo -= bulkLength;

                        // Builds a whole-row address such as "2:101" covering exactly bulkLength
                        // rows of rowRange.
                        var startRow = sRow + ":" + (sRow + bulkLength - 1);

                        var valueString = rowRange[startRow].Value;

                        var valueArray = valueString as object[,];
                        if (valueArray != null)
                        {
                            for (var rowOffset = 1; rowOffset <= bulkLength; rowOffset++)
                            {
                                var isEmptyRow = true;
                                // Each row has exactly as many cells as there are columns, so the
                                // header defines the width.
                                var rowSet = new string[columns.Count];
                                for (var colOffset = 1; colOffset <= rowSet.Length; colOffset++)
                                {
                                    var result = GetStringFromValue(valueArray[rowOffset, colOffset]);

                                    if (!String.IsNullOrEmpty(result))
                                        isEmptyRow = false;

                                    rowSet[colOffset - 1] = result;
                                }

                                // Rows whose cells are all empty are dropped, so rows can end up
                                // with fewer entries than rowCount.
                                if (!isEmptyRow)
                                    rows.Add(rowSet);
                            }
                        }
                        else
                        {
                            // A scalar comes back only for a single cell, which means one column
                            // and a one-row chunk. The value goes into the only slot.
                            var rowSet = new string[columns.Count];
                            rowSet[0] = GetStringFromValue(valueString);
                            rows.Add(rowSet);
                        }
                    }
                }
                finally
                {
                    // The workbook context is released on success and on failure alike.
                    if (workbookContext != null)
                        workbookContext.Dispose();
                }
            }
        }

        /// <summary>
        /// Get the effective used range from the specified range.
        /// He find the upper left cell of the specified range see if the value == null then
        /// he use the function find to get them end of the filled area in row and column.
        /// With both data an new range is created
        /// </summary>
        /// <param name="refUsedRange">specified range</param>
        /// <returns>Effective used range</returns>
        private Microsoft.Office.Interop.Excel.Range GetEffectiveUsedRange(Microsoft.Office.Interop.Excel.Range refUsedRange)
        {
            try
            {
                // A top-left cell holding a number or date is not a string, so it also takes the
                // Find path below, just like a blank one.
                var range = (Microsoft.Office.Interop.Excel.Range)refUsedRange[1, 1];
                int start_row = range.Row;
                int start_col = range.Column;
                // if the upper left cell is null
                if (string.IsNullOrEmpty(range.Value as string))
                {
                    // find the first row with data
                    start_row = refUsedRange.Find("*", range, Type.Missing, Type.Missing,
                                                  Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows,
                                                  Microsoft.Office.Interop.Excel.XlSearchDirection.xlNext, false,
                                                  Type.Missing, Type.Missing).Row;
                    // find the first column with data 
                    start_col = refUsedRange.Find("*", range, Type.Missing, Type.Missing,
                                                  Microsoft.Office.Interop.Excel.XlSearchOrder.xlByColumns,
                                                  Microsoft.Office.Interop.Excel.XlSearchDirection.xlNext, false,
                                                  Type.Missing, Type.Missing).Column;
                }
                // Searching backwards from the top-left cell wraps around to the end, which yields
                // the last row and column that hold content.
                var end_row = refUsedRange.Find("*", range, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows, Microsoft.Office.Interop.Excel.XlSearchDirection.xlPrevious, false, Type.Missing, Type.Missing).Row;
                var end_col = refUsedRange.Find("*", range, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByColumns, Microsoft.Office.Interop.Excel.XlSearchDirection.xlPrevious, false, Type.Missing, Type.Missing).Column;
                Microsoft.Office.Interop.Excel.Worksheet ws = refUsedRange.Worksheet;
                Microsoft.Office.Interop.Excel.Range cells = ws.Cells;
                // create la new range
                return ws.get_Range(cells[start_row, start_col], cells[end_row, end_col]);
            }
            catch
            {
                // if it fails take ther range upper left cell
                try
                {
                    // Fallback when the search fails: only the top-left cell is read, which gives
                    // one header and no data rows.
                    return refUsedRange[1, 1];
                }
                catch
                {
                    //else return the passed range
                    return refUsedRange;
                }
            }
        }
        #endregion
    }
}
