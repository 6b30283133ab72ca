/*
 * Turns the report data XML of the current test run into a PDF through MigraDoc and PdfSharp. Both
 * public entry points first call LoadReportData, which saves the report, reads its XML and sets
 * the static ConfigurationHandler ch and the font resolver; BeginDocument then starts a fresh
 * document with a title page and an optional contents page. AddActivity walks the activity tree
 * recursively, writing a heading, description, parameters and an item table per activity, and Save
 * renders the document to PdfPath. Every styling step reads ch, so LoadReportData must run before
 * BeginDocument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.Rendering;
using NLog;
using PdfSharp.Fonts;
using Ranorex.Core.Reporting;
using Ranorex.Core.Reporting.Activities.Interfaces;
using Ranorex.Core.Testing;
using Ranorex.PDFReport.Resources;

namespace Ranorex.PDFReport.PDF
{
    using Cell = MigraDoc.DocumentObjectModel.Tables.Cell;
    using Image = MigraDoc.DocumentObjectModel.Shapes.Image;
    using Row = MigraDoc.DocumentObjectModel.Tables.Row;
    using Table = MigraDoc.DocumentObjectModel.Tables.Table;

    /// <summary>
    /// The PDF report engine: reads the report data file of the current run (<see cref="TestReport.ReportEnvironment"/>)
    /// and writes it as a PDF into the report settings' PDF folder: title page, table of contents (<see cref="Bookmark"/>),
    /// a heading per suite, test case, folder, module group and module, and their report items; or the part of one
    /// test container into a PDF of its own.
    /// </summary>
    class PDFCreator : IPdfCreator
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set by each LoadReportData call and read by every method that styles the document.
        /// </summary>
        internal static ConfigurationHandler ch;
        /// <summary>
        /// Reset to null by BeginDocument and created only when the contents is shown; AddActivity
        /// adds bookmarks only while it is not null.
        /// </summary>
        internal static Table headerTable;

        private Document document;
        private Section section;
        private Paragraph tocRef;
        /// <summary>
        /// Null when the current test suite is not a TestSuite; the code then falls back to
        /// defaults.
        /// </summary>
        private ReportSettings settings;

        /// <summary>Gets the path of the PDF written last.</summary>
        internal string PdfPath { get; private set; }

        public void CreatePdf()
        {
            var data = LoadReportData();
            // Without a data file nothing is written and PdfPath keeps its previous value.
            if (data == null)
                return;
            var env = TestReport.ReportEnvironment;
            // Only the direct child activities of the root are written, each at level 0; a missing
            // root leaves a title page with just the name.
            var root = data.SelectSingleNode("/report/activity") as XmlElement;
            BeginDocument(root, env.ReportName);
            if (root != null)
                foreach (XmlElement child in root.SelectNodes("activity"))
                    AddActivity(child, 0, env.ReportFileDirectory);

            // Without settings the PDF goes straight into the report folder.
            var folder = Path.Combine(env.ReportFileDirectory, settings?.SingleReportPDFDirectory ?? string.Empty);
            Directory.CreateDirectory(folder);
            PdfPath = Path.Combine(folder, env.ReportName + ".pdf");
            // With overwriting off, an existing Report.pdf leads to Report_1.pdf, then
            // Report_2.pdf, until a name is free; without settings the file is overwritten.
            for (var i = 1; File.Exists(PdfPath) && settings != null && !settings.OverwriteFile; i++)
                PdfPath = Path.Combine(folder, env.ReportName + "_" + i + ".pdf");
            Save();
        }

        /// <summary>
        /// Writes the activities of one test container (each of its iterations) into a PDF at <paramref name="pdfPath"/>.
        /// </summary>
        public void CreateIndividualPdf(string testContainerId, string pdfPath)
        {
            var data = LoadReportData();
            if (data == null)
                return;
            var entries = new List<XmlElement>();
            // Matches are collected in document order; see FindActivities for how nested matches
            // are handled.
            FindActivities(data.DocumentElement, testContainerId, entries);
            if (entries.Count == 0)
            {
                logger.Warn("The report holds nothing of test container '" + testContainerId + "': no PDF at " + pdfPath);
                return;
            }
            // The first match supplies the title page data, and the file name without extension is
            // the title, e.g. out/Login.pdf gives Login.
            BeginDocument(entries[0], Path.GetFileNameWithoutExtension(pdfPath));
            foreach (var entry in entries)
                AddActivity(entry, 0, TestReport.ReportEnvironment.ReportFileDirectory);

            Directory.CreateDirectory(Path.GetDirectoryName(pdfPath));
            PdfPath = pdfPath;
            Save();
        }

        /// <summary>Saves the run's report as it stands and reads its data file.</summary>
        private XmlDocument LoadReportData()
        {
            // Saving first makes the data file reflect the run's current state before it is read.
            TestReport.SaveReport();
            var env = TestReport.ReportEnvironment;
            if (env == null || !File.Exists(env.ReportDataFilePath))
            {
                logger.Warn("No report data to convert to PDF.");
                return null;
            }
            settings = (TestSuite.Current as TestSuite)?.ReportSettings;
            ch = settings != null ? new ConfigurationHandler(settings) : new ConfigurationHandler();
            // The resolver is process-wide, so only the first load installs one, with that load's
            // default font as the substitute family.
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new FontResolver(ch.defaultFont.Name);

            var data = new XmlDocument();
            data.Load(env.ReportDataFilePath);
            return data;
        }

        /// <summary>The outermost activities of the test container (an iteration container holds its iterations).</summary>
        private static void FindActivities(XmlElement parent, string testContainerId, List<XmlElement> found)
        {
            foreach (XmlElement activity in parent.SelectNodes("activity"))
            {
                // A matching activity is taken whole and its subtree is not searched further; only
                // non-matching activities are descended into.
                if (activity.GetAttribute("testcontainerid") == testContainerId)
                    found.Add(activity);
                else
                    FindActivities(activity, testContainerId, found);
            }
        }

        private void BeginDocument(XmlElement titleActivity, string title)
        {
            document = new Document();
            // The configured font is cloned so changes made to the document's style leave
            // ch.defaultFont unchanged.
            document.Styles[StyleNames.Normal].Font = ch.defaultFont.Clone();
            section = document.AddSection();
            section.PageSetup.TopMargin = Unit.FromCentimeter(ch.globalTopMargin);
            section.PageSetup.BottomMargin = Unit.FromCentimeter(ch.globalBottomMargin);
            section.PageSetup.LeftMargin = Unit.FromCentimeter(ch.leftMargin);
            section.PageSetup.RightMargin = Unit.FromCentimeter(ch.rightMargin);

            AddTitlePage(titleActivity, title);
            headerTable = null;
            // The contents page gets a heading kept as tocRef and a table with a 0.8 cm icon
            // column and the rest of the text width; e.g. a 21 cm page with 2 cm margins leaves
            // 16.2 cm.
            if (ch.showTOC)
            {
                var toc = section.AddParagraph("Contents");
                toc.Format.Font = (ch.tOCModuleFont ?? ch.defaultFont).Clone();
                toc.Format.Font.Bold = true;
                tocRef = toc;
                headerTable = section.AddTable();
                headerTable.AddColumn(Unit.FromCentimeter(0.8));
                headerTable.AddColumn(section.PageSetup.PageWidth - section.PageSetup.LeftMargin - section.PageSetup.RightMargin - Unit.FromCentimeter(0.8));
                // The page break makes the body start on a new page after the contents.
                section.AddPageBreak();
            }
        }

        private void Save()
        {
            var renderer = new PdfDocumentRenderer { Document = document };
            // The whole document is rendered in memory before the file at PdfPath is written.
            renderer.RenderDocument();
            renderer.PdfDocument.Save(PdfPath);
            logger.Info("PDF report written: " + PdfPath);
        }

        private void AddTitlePage(XmlElement root, string reportName)
        {
            if (ch.logo != null)
            {
                var logo = section.AddImage(ImageSource(ch.logo));
                logo.Width = Unit.FromCentimeter(5);
            }
            var title = section.AddParagraph(reportName ?? "Report");
            title.Format.Font = (ch.titlePageTitleFont ?? ch.defaultFont).Clone();
            title.Format.SpaceBefore = Unit.FromCentimeter(ch.headerTopMargin);
            title.Format.SpaceAfter = Unit.FromCentimeter(ch.headerBottomMargin);
            // Without a root activity there are no info lines and no page break, so what follows
            // starts on the title page.
            if (root == null)
                return;
            // Only attributes present on the root are listed, in this fixed order.
            foreach (var attribute in new[] { "result", "timestamp", "duration", "user", "host", "osversion", "rxversion" })
            {
                if (!root.HasAttribute(attribute))
                    continue;
                var info = section.AddParagraph(attribute + ": " + root.GetAttribute(attribute));
                info.Format.Font = (ch.titlePageInformationFont ?? ch.defaultFont).Clone();
            }
            section.AddPageBreak();
        }

        private void AddActivity(XmlElement activity, int level, string reportFolder)
        {
            var type = activity.GetAttribute("type");
            var name = Name(activity);
            Font font;
            Color background;
            System.Drawing.Bitmap icon;
            HeaderStyle(type, out font, out background, out icon);

            var heading = section.AddParagraph();
            heading.Format.Font = font.Clone();
            // Headings are indented by ch.indent per level; e.g. an indent of 0.5 at level 2 gives
            // 1 cm, and parameters and items sit one level deeper.
            heading.Format.LeftIndent = Unit.FromCentimeter(ch.indent * level);
            heading.Format.Shading.Color = background;
            heading.Format.SpaceBefore = Unit.FromPoint(6);
            heading.AddText(name + " (" + activity.GetAttribute("result") + ")");
            // Only suites, test cases and modules go into the contents; modules use
            // tOCTestCaseFont and the other two tOCModuleFont.
            if (headerTable != null && (type == "test-suite" || type == "test-case" || type == "Test-Module"))
            {
                var tocIcon = new Image(ImageSource(icon));
                tocIcon.Width = Unit.FromPoint(10);
                Bookmark.CreateBookmark(heading, name, level, type == "Test-Module" ? ch.tOCTestCaseFont : ch.tOCModuleFont, tocIcon, tocRef);
            }

            // The description is the trimmed text of the first detail child, shown only when
            // enabled and not empty.
            var description = activity.SelectSingleNode("detail")?.InnerText.Trim();
            if (ch.showDescription && !string.IsNullOrEmpty(description))
                section.AddParagraph(description).Format.LeftIndent = Unit.FromCentimeter(ch.indent * level);
            if (ch.showTestData)
                foreach (XmlElement param in activity.SelectNodes("params/param|param|field"))
                {
                    var p = section.AddParagraph(param.GetAttribute("name") + " = " + param.InnerText);
                    p.Format.Font = (ch.parameterFont ?? ch.defaultFont).Clone();
                    p.Format.LeftIndent = Unit.FromCentimeter(ch.indent * (level + 1));
                }

            var items = activity.SelectNodes("item");
            // Items of an activity are written before its child activities, which follow one level
            // deeper.
            if (items.Count > 0)
                AddItems(items, level, reportFolder);
            foreach (XmlElement child in activity.SelectNodes("activity"))
                AddActivity(child, level + 1, reportFolder);
        }

        private void AddItems(XmlNodeList items, int level, string reportFolder)
        {
            var table = section.AddTable();
            table.Format.Font = (ch.modItemFont ?? ch.defaultFont).Clone();
            table.Shading.Color = ch.moduleItemBackgroundColor;
            table.Rows.LeftIndent = Unit.FromCentimeter(ch.indent * (level + 1));
            // The four columns are time, level, category and message: 2, 2, 3 and 9 cm, 16 cm in
            // all.
            table.AddColumn(Unit.FromCentimeter(2));
            table.AddColumn(Unit.FromCentimeter(2));
            table.AddColumn(Unit.FromCentimeter(3));
            table.AddColumn(Unit.FromCentimeter(9));
            // TextFormatter.Tm is static, so it is set to this table's font before AdjustString
            // measures message text.
            TextFormatter.Tm = new TextMeasurement(table.Format.Font.Clone());
            foreach (XmlElement item in items)
            {
                Row row = table.AddRow();
                row.Cells[0].AddParagraph(item.GetAttribute("time"));
                row.Cells[1].AddParagraph(item.GetAttribute("level"));
                row.Cells[2].AddParagraph(item.GetAttribute("category"));
                // Tags are stripped before entities are decoded, e.g. "<b>a &amp; b</b>" becomes
                // "a & b"; in the opposite order "&lt;x&gt;" would become a tag and vanish.
                var message = Regex.Replace(item.SelectSingleNode("message")?.InnerXml ?? string.Empty, "<[^>]*>", string.Empty);
                row.Cells[3].AddParagraph(TextFormatter.AdjustString(row.Cells[3], System.Net.WebUtility.HtmlDecode(message), 6));
                var screenshot = item.GetAttribute("errimg");
                // A screenshot is added only when pictures are enabled, the settings allow images
                // or are absent, and the file exists relative to the report folder.
                if (ch.showPictures && (settings == null || settings.IncludeImages) && screenshot.Length > 0
                    && File.Exists(Path.Combine(reportFolder, screenshot)))
                {
                    var image = row.Cells[3].AddImage(Path.Combine(reportFolder, screenshot));
                    // The width is a percentage of the 9 cm message column, at least 1 %; e.g. 50
                    // gives 4.5 cm.
                    image.Width = Unit.FromCentimeter(9 * Math.Max(ch.imageSizeInPercent, 1) / 100.0);
                }
            }
        }

        private static void HeaderStyle(string type, out Font font, out Color background, out System.Drawing.Bitmap bitmap)
        {
            // The type strings compare with case; any other type, test-suite included, gets the
            // global parameter style and the smart folder icon.
            switch (type)
            {
                case "test-case":
                    font = ch.tcFont; background = ch.tcFBackgroundColor; bitmap = Resource.UIIconTestCase; break;
                case "Test-Module":
                    font = ch.modFont; background = ch.modBackgroundColor; bitmap = Resource.UIIconRecordingModule; break;
                case "Test-Module-Group":
                    font = ch.mgFont; background = ch.mgBackgroundColor; bitmap = Resource.UIIconModuleGroup; break;
                case "Folder":
                    font = ch.folderFont; background = ch.folderBackgroundColor; bitmap = Resource.UIIconFolder; break;
                case "Iteration-Container":
                    font = ch.iterationFont; background = ch.iterationBackgroundColor; bitmap = Resource.UIIconTestCaseDataIteration; break;
                default:
                    font = ch.globalparameterFont; background = ch.globalparameterBackgroundColor; bitmap = Resource.UIIconSmartFolder; break;
            }
            // A type without a configured font gets a bold copy of the default font.
            if (font == null)
            {
                font = ch.defaultFont.Clone();
                font.Bold = true;
            }
        }

        private static string Name(XmlElement activity)
        {
            // The first non-empty attribute in this order names the activity; with none, its type
            // is used.
            foreach (var attribute in new[] { "displayName", "testsuitename", "testcasename", "modulename", "foldername", "integrationtype" })
                if (activity.GetAttribute(attribute).Length > 0)
                    return activity.GetAttribute(attribute);
            return activity.GetAttribute("type");
        }

        /// <summary>Images go into the document as base64 PNG sources.</summary>
        private static string ImageSource(System.Drawing.Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                // MigraDoc takes image data inline as a source string with the "base64:" prefix,
                // so no temporary file is needed.
                return "base64:" + Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
