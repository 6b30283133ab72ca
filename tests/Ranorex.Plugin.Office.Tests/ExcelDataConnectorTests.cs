using System;
using System.IO;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Libs.Xml;
using Xunit;
using Path = System.IO.Path;
using XmlNode = Ranorex.Libs.Xml.XmlNode;

namespace Ranorex.Plugin.Office.Tests
{
    public class ExcelDataConnectorTests : IDisposable
    {
        static ExcelDataConnectorTests()
        {
            // as the tools that use data sources without the UI plug-ins (settings, build tasks): the default plug-ins
            // (whose flavors meet the element engine's licence check) stay unloaded, the Excel plug-in is loaded by type
            PluginManager.Instance.SuppressLoadingOfDefaultPlugins = true;
            PluginManager.Instance.Load(typeof(ExcelDataConnectorPlugin));
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "officetests_" + Guid.NewGuid().ToString("N"));

        public ExcelDataConnectorTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Configuration.Current.ExcelDataLoading.LoadingPreference = Configuration.ExcelDataLoadingPreference.PreferExcel;
            Directory.Delete(dir, true);
        }

        private string WriteWorkbook()
        {
            var file = Path.Combine(dir, "data.xlsx");
            using (var document = SpreadsheetDocument.Create(file, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new X.Workbook();
                var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var data = new X.SheetData();
                foreach (var values in new[] { new[] { "Name", "Age" }, new[] { "Ann", "31" }, new[] { "Bob", "42" } })
                {
                    var row = new X.Row();
                    foreach (var value in values)
                        row.Append(new X.Cell { DataType = X.CellValues.InlineString, InlineString = new X.InlineString(new X.Text(value)) });
                    data.Append(row);
                }
                sheetPart.Worksheet = new X.Worksheet(data);
                workbookPart.Workbook.AppendChild(new X.Sheets(new X.Sheet
                {
                    Id = workbookPart.GetIdOfPart(sheetPart), SheetId = 1, Name = "People"
                }));
            }
            return file;
        }

        // the data source as a test suite stores it and creates it again through the factory
        private static DataConnector CreateAsSuiteDataSource(string file, string range)
        {
            var stored = new ExcelDataConnector("people", file, "People", range, CheckState.Checked)
                .GetXMLNode(new XmlNode("datasources"));
            return DataConnectorFactory.CreateDataConnectorFromXmlNode(stored);
        }

        // Excel itself is not asked here: telling whether it is installed creates its COM server, which Mono cannot
        // (no ole32: the runtime aborts), so the tests choose the loader that needs no Excel process (ACE OLE DB)
        [Fact]
        public void SuiteDataSourceLoadsTheWorkbookThroughTheAceLoaderWhichNeedsItsProvider()
        {
            var file = WriteWorkbook();
            Configuration.Current.ExcelDataLoading.LoadingPreference = Configuration.ExcelDataLoadingPreference.RequireAceOleDb;
            var connector = (ExcelDataConnector)CreateAsSuiteDataSource(file, ExcelDataConnector.AutoRangeLocalizedString);

            Assert.Equal("People", connector.WorksheetName);
            Assert.Equal(ExcelDataConnector.AutoRangeLocalizedString, connector.WorksheetRange);

            // the ACE OLE DB provider is not in the registry of this machine
            var e = Assert.Throws<RanorexException>(() => connector.LoadData(out _, out _));
            Assert.Contains(file, e.Message);
            Assert.Contains("requires Microsoft.ACE.OLEDB to be installed", e.Message);
        }

        [Fact]
        public void WorksheetNamesWithoutExcelGoThroughTheHostedAceLoaderToTheOleDbProvider()
        {
            var file = WriteWorkbook();
            Configuration.Current.ExcelDataLoading.LoadingPreference = Configuration.ExcelDataLoadingPreference.PreferAceOleDb;

            Assert.False(ExcelDataConnector.IsWorkBookValid(file));
            // the hosted loader opens the file through OLE DB: on Windows without the provider GetAceProvider refuses
            // (NotSupportedException); Mono's System.Data.OleDb has no connection-string builder (NotImplementedException)
            var e = Record.Exception(() => ExcelDataConnector.GetWorkSheetNames(file));
            Assert.True(e is NotSupportedException || e is NotImplementedException, e?.ToString());
            Assert.Contains("ExcelAceOleDbLoader.GetOpenDbExcelConnection", e.StackTrace);
        }

        [Fact]
        public void MissingWorkbookIsReportedBeforeTheLoaderIsChosen()
        {
            var connector = CreateAsSuiteDataSource(Path.Combine(dir, "missing.xlsx"), "A1:B3");

            var e = Assert.Throws<RanorexException>(() => connector.LoadData(out _, out _));
            Assert.Contains("could not be found", e.Message);
        }
    }
}
