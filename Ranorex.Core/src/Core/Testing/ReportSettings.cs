using System;
using System.Collections.Generic;
using Ranorex.Core.Reporting;
using Ranorex.Libs;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Holds all relevant settings for report generation.
    /// </summary>
    public class ReportSettings : Testing.Interfaces.ISerializableToXmlNode, Testing.Interfaces.IXmlDeserializable
    {
        internal static class Defaults
        {
            public static readonly bool ReportEnabled = true;

            public static readonly bool ReportCompress = false;

            public static readonly ReportTimeOption ReportTime = ReportTimeOption.RelativeToTestSuiteStartTime;

            public static readonly string ReportFormatString = $"%S_%Y%M%D_%T.{Libs.Domain.FileExtensions.ReportExtension}";

            public static readonly string ReportDirectoryNameNew = "Reports";

            public static readonly string ReportDirectoryNameOld = string.Empty;

            public static readonly string ReportTemplateFolder = string.Empty;

            public static readonly Duration ReportWriteInterval = new Duration(30000);

            public static readonly bool ShouldCreateJUnitReport = false;

            public static readonly bool AddTestIdToJUnitReport = false;

            public static readonly bool ShowJUnitErrAfterStdOut = true;

            public static readonly TestReport.ScreenshotMode TracingScreenshotMode = TestReport.ScreenshotMode.Foreground;

            public static readonly int TracingScreenshotQuality = 40;

            public static readonly bool EnableTracingScreenshots = true;

            public static readonly TestReport.VideoRecordingMode VideoRecordingMode = TestReport.VideoRecordingMode.Off;

            public static readonly int VideoRecordingBitrate = 2000;

            public static readonly int VideoRecordingFps = 15;

            public static readonly VideoRecordingSource VideoSource = VideoRecordingSource.Auto;

            public static readonly bool ShowTestData = true;

            public static readonly bool CreateSingleReportPDF = true;

            public static readonly bool CreateIndividualReportPDF = false;

            public static readonly bool OverwriteFile = false;

            public static readonly bool IncludeImages = false;

            public static readonly bool IncludeRecordings = false;

            public static readonly string SingleReportPDFDirectory = "SingleReportPDF";

            public static readonly int ImageSizeInPercentage = 100;

            public static readonly long ImageQuality = 75;

            public static readonly string ReportDescription = "";

            public static readonly bool FilterSuccess = true;

            public static readonly bool FilterFailed = true;

            public static readonly bool FilterBlocked = true;

			//CSV Export
			public static readonly bool enableCSVExport = false;
			
            public static readonly bool exportAllColumns = true;

			public static readonly string selectedColumnsString = "None";		

			public static readonly List<string> selectedColumnsList = new List<string>();
			
            public static readonly List<string> FilterActionsList = new List<string>()
            {
                "Select all",
                "Delay",
                "Validation",
                "Mouse",
                "Module",
                "Keyboard",
                "Section",
                "Application",
                "Invoke action",
                "Get Value",
                "Set value",
                "Touch",
                "Wait",
                "Website",
                "User",
                "Action",
                "Device orientation",
                "Information",
                "Touch gestures",
                "Test",
                "Data",
                "Mobile"
            };

            public static readonly string SelectedActionsString = "All";
        }
        /// <summary>
        /// Determines whether generating report is enabled.
        /// </summary>
        public bool ReportEnabled { get; set; }

        private string reportDirectoryName;

        /// <summary>
        /// Gets or sets the relative name of the report directory.
        /// </summary>
        public string ReportDirectoryName { get { return reportDirectoryName ?? string.Empty; } set { reportDirectoryName = value; } }

        /// <inheritdoc/>
        void Testing.Interfaces.ISerializableToXmlNode.SerializeToXml(Libs.Xml.XmlNode node)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));
            node["reportenabled"] = ReportEnabled.ToString();
            node[Libs.Domain.XmlAttributeNames.ReportSettings.ReportFormatString] = ReportFormatString;
            node[Libs.Domain.XmlAttributeNames.ReportSettings.ReportDirectory] = ReportDirectoryName;
            node[Libs.Domain.XmlAttributeNames.ReportSettings.ReportTemplateFolder] = ReportTemplateFolder;
            node.Set("reportwriteinterval", ReportWriteInterval);
            node.Set("reportcompress", ReportCompress);
            node.Set("junitreport", ShouldCreateJUnitReport);
            node.Set("junitreportaddtestid", AddTestIdToJUnitReport);
            node.Set("junitreportshowerrafterstd", ShowJUnitErrAfterStdOut);
            node["ReportTime"] = ReportTime.ToString();
            node.Set("enabletracingscreenshots", EnableTracingScreenshots);
            node.Set("TracingScreenshotMode", TracingScreenshotMode);
            node.Set("TracingScreenshotQuality", TracingScreenshotQuality);
            node.Set("VideoRecordingMode", VideoRecordingMode);
            node.Set("VideoBitrate", VideoRecordingBitrate);
            node.Set("VideoFps", VideoRecordingFps);
            node.Set("VideoSource", VideoSource);
            node.Set("enableCSVReport", EnableCSVExport);
            node.Set("exportAllColummns", ExportAllColumns);
            node.Set("ExportColumnList", selectedColumnsString());
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.ShowTestData, ShowTestData);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.CreadeSingleReportPDF, CreateSingleReportPDF);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.CreateIndividualReportPDF, CreateIndividualReportPDF);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.IncludeImages, IncludeImages);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.IncludeRecordings, IncludeRecordings);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.OverwriteFile, OverwriteFile);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.SingleReportPDFDirectory, SingleReportPDFDirectory);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.ReportDescription, ReportDescription);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.FilterSuccess, FilterSuccess);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.FilterFailed, FilterFailed);
            node.Set(Libs.Domain.XmlAttributeNames.ReportSettings.FilterBlocked, FilterBlocked);
            node.Set("SelectedActions", selectedActionsString());
        }

        /// <inheritdoc/>
        void Testing.Interfaces.IXmlDeserializable.DeserializeFromXml(Libs.Xml.XmlNode node)
        {
            EnableTracingScreenshots = node.Get("enabletracingscreenshots", Defaults.EnableTracingScreenshots);

            ReportEnabled = node.Get("reportenabled", Defaults.ReportEnabled);
            ReportDirectoryName = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.ReportDirectory, Defaults.ReportDirectoryNameOld);
            ReportFormatString = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.ReportFormatString, Defaults.ReportFormatString);
            ReportTemplateFolder = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.ReportTemplateFolder, Defaults.ReportTemplateFolder);
            ShowTestData = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.ShowTestData, Defaults.ShowTestData);
            CreateSingleReportPDF = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.CreadeSingleReportPDF, Defaults.CreateSingleReportPDF);
            CreateIndividualReportPDF = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.CreateIndividualReportPDF, Defaults.CreateIndividualReportPDF);
            IncludeImages = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.IncludeImages, Defaults.IncludeImages);
            IncludeRecordings = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.IncludeRecordings, Defaults.IncludeRecordings);
            OverwriteFile = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.OverwriteFile, Defaults.OverwriteFile);
            SingleReportPDFDirectory = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.SingleReportPDFDirectory, Defaults.SingleReportPDFDirectory);
            ReportDescription = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.ReportDescription, Defaults.ReportDescription);
            FilterSuccess = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.FilterSuccess, Defaults.FilterSuccess);
            FilterFailed = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.FilterFailed, Defaults.FilterFailed);
            FilterBlocked = node.Get(Libs.Domain.XmlAttributeNames.ReportSettings.FilterBlocked, Defaults.FilterBlocked);

            ReportCompress = node.Get("reportcompress", Defaults.ReportCompress);

            ShouldCreateJUnitReport = node.Get("junitreport", Defaults.ShouldCreateJUnitReport);
            AddTestIdToJUnitReport = node.Get("junitreportaddtestid", Defaults.AddTestIdToJUnitReport);
            ShowJUnitErrAfterStdOut = node.Get("junitreportshowerrafterstd", Defaults.ShowJUnitErrAfterStdOut);

            ReportWriteInterval = node.Get("reportwriteinterval", Defaults.ReportWriteInterval);

            try
            {
                ReportTime = node.Get("ReportTime", Defaults.ReportTime);
            }
            catch(Exception)
            {
                ReportTime = Defaults.ReportTime;
            }

            try
            {
                TracingScreenshotMode = node.Get("TracingScreenshotMode", Defaults.TracingScreenshotMode);
            }
            catch (Exception)
            {
                TracingScreenshotMode = Defaults.TracingScreenshotMode;
            }
            TracingScreenshotQuality = node.Get("TracingScreenshotQuality", Defaults.TracingScreenshotQuality);

            try
            {
                VideoRecordingMode = node.Get("VideoRecordingMode", Defaults.VideoRecordingMode);
            }
            catch (Exception)
            {
                VideoRecordingMode = Defaults.VideoRecordingMode;
            }
            VideoRecordingBitrate = node.Get("VideoBitrate", Defaults.VideoRecordingBitrate);
            VideoRecordingFps = node.Get("VideoFps", Defaults.VideoRecordingFps);
            VideoSource = node.Get("VideoSource", Defaults.VideoSource);

			try{ 
				EnableCSVExport =  node.Get("enableCSVReport", Defaults.enableCSVExport);
			} catch (Exception){ 
				EnableCSVExport =  Defaults.enableCSVExport;				
			}

            try 
    		{ 
				ExportAllColumns = node.Get("exportAllColummns",Defaults.exportAllColumns);
			} catch (Exception){ 
				ExportAllColumns = Defaults.exportAllColumns;	
			}

            try{
				string selectedColsStr = node.Get("ExportColumnList",Defaults.selectedColumnsString);
				ExportedColumnsList = GetSelectedColumnns(selectedColsStr);
            } catch (Exception){ 
				ExportedColumnsList = Defaults.selectedColumnsList;
			}

            try{
				string selectedActionsStr = node.Get("SelectedActions", Defaults.SelectedActionsString);
				selectedActions = GetSelectedActions(selectedActionsStr);
            } catch (Exception){ 
				selectedActions = Defaults.FilterActionsList;
			}

        }

        internal void ApplyDefaultSettings()
        {
            ReportEnabled = Defaults.ReportEnabled;
            ReportCompress = Defaults.ReportCompress;
            ReportTime = Defaults.ReportTime;
            ReportFormatString = Defaults.ReportFormatString;
            ReportDirectoryName = Defaults.ReportDirectoryNameNew;
            ReportTemplateFolder = Defaults.ReportTemplateFolder;
            ReportWriteInterval = Defaults.ReportWriteInterval;
            ShouldCreateJUnitReport = Defaults.ShouldCreateJUnitReport;
            AddTestIdToJUnitReport = Defaults.AddTestIdToJUnitReport;
            ShowJUnitErrAfterStdOut = Defaults.ShowJUnitErrAfterStdOut;
            TracingScreenshotMode = Defaults.TracingScreenshotMode;
            TracingScreenshotQuality = Defaults.TracingScreenshotQuality;
            EnableTracingScreenshots = Defaults.EnableTracingScreenshots;
            VideoRecordingMode = Defaults.VideoRecordingMode;
            VideoRecordingBitrate = Defaults.VideoRecordingBitrate;
            VideoRecordingFps = Defaults.VideoRecordingFps;
            VideoSource = Defaults.VideoSource;
            ShowTestData = Defaults.ShowTestData;
            CreateSingleReportPDF = Defaults.CreateSingleReportPDF;
            CreateIndividualReportPDF = Defaults.CreateIndividualReportPDF;
            IncludeImages = Defaults.IncludeImages;
            IncludeRecordings = Defaults.IncludeRecordings;
            SingleReportPDFDirectory = Defaults.SingleReportPDFDirectory;
            ImageSizeInPercentage = Defaults.ImageSizeInPercentage;
            ImageQuality = Defaults.ImageQuality;
            ReportDescription = Defaults.ReportDescription;
            FilterSuccess = Defaults.FilterSuccess;
            FilterFailed = Defaults.FilterFailed;
            FilterBlocked = Defaults.FilterBlocked;
            ExportAllColumns = Defaults.exportAllColumns;
            EnableCSVExport = Defaults.enableCSVExport;
            ExportedColumnsList = Defaults.selectedColumnsList;
            selectedActions = Defaults.FilterActionsList;
        }
	
        /// <summary>
        /// Gets or sets the report format string
        /// </summary>
        public string ReportFormatString
        {
            get 
            { 
                return !string.IsNullOrEmpty(reportFormatString) ? reportFormatString : Defaults.ReportFormatString; 
            }
            set 
            { 
                reportFormatString = value; 
            }
        }

        private string reportFormatString;

        /// <summary>
        /// Report template folder.
        /// </summary>
        public string ReportTemplateFolder { get; set; }

        /// <summary>
        /// Compress report
        /// </summary>
        public bool ReportCompress { get; set; }

        /// <summary>
        /// Inherit Report Level
        /// </summary>
        public static readonly ReportLevel InheritReportLevel = ReportLevel.Inherit;

        public const string InheritReportLevelName = "Inherit";

        /// <summary>
        /// Flag Indicating if the JUnit Report should be created
        /// </summary>
        public bool ShouldCreateJUnitReport { get; set; }
        
        /// <summary>
        /// Flag Indicating if the testsuite ID should be added to the JUnitReport
        /// </summary>
        public bool AddTestIdToJUnitReport { get; set; }

        /// <summary>
        /// Flag indicating, if err output in JUnit Report should be after stdout
        /// </summary>
        public bool ShowJUnitErrAfterStdOut { get; set; }

        /// <summary>
        /// Gets the time period, writing temporary report files.
        /// </summary>
        public Duration ReportWriteInterval { get; private set; }

        /// <summary>
        /// Gets or sets the time period, writing temporary report files.
        /// </summary>
        [CLSCompliant(false)]
        public uint ReportWriteIntervalSeconds
        {
            get { return (uint)ReportWriteInterval.TimeSpan.TotalSeconds; }
            set { ReportWriteInterval = new Duration(TimeSpan.FromSeconds(value)); }
        }

        /// <summary>
        /// Gets if all screenshots should be placed in the same folder or in individual folders.
        /// </summary>
        /// <remarks>Obsolete as of version 7.0: Always lumps screenshots in a common folder.</remarks>
        public bool PlaceScreenshotsInFolder
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets whether to enable tracing screenshots for all actions performed during report generation.
        /// </summary>
        public bool EnableTracingScreenshots { get; set; }

        /// <summary>
        /// Gets or sets the option for how times are shown in the report.
        /// </summary>
        public ReportTimeOption ReportTime { get; set; }

        /// <summary>
        /// Screenshot capture method for tracing images.
        /// </summary>
        public TestReport.ScreenshotMode TracingScreenshotMode { get; set; }

        /// <summary>
        /// Gets or sets the compression quality of the tracing screenshots. Valid values are 10 to 100.
        /// If a value above 100 is specified, it is capped to 100. If a value below 10 is specified, it is expanded to 10.
        /// </summary>
        public int TracingScreenshotQuality
        {
            get { return tracingScreenshotsQuality; }
            set
            {
                tracingScreenshotsQuality = Math.Max(Math.Min(value, 100), 10);
            }
        }

        /// <summary>
        /// Screenshot capture method for recording video.
        /// </summary>
        public TestReport.VideoRecordingMode VideoRecordingMode { get; set; }

        private int tracingScreenshotsQuality = 40;

        /// <summary>
        /// Gets or sets the bitrate of the recorded video. Higher usually means better quality but
        /// makes reports larger.
        /// </summary>
        public int VideoRecordingBitrate { get; set; } = 2000;

        /// <summary>
        /// Gets or sets the number of frames per second. Higher usually means less jerks but results
        /// in a bigger video file.
        /// </summary>
        public int VideoRecordingFps { get; set; } = 15;

        /// <summary>
        /// Gets or sets the source to use for recording.
        /// </summary>
        public Ranorex.Core.Reporting.VideoRecordingSource VideoSource { get; set; }

        /// <summary>
        /// Gets available ReportLevels
        /// </summary>
        /// <param name="testCaseNode">the current test case node</param>
        /// <returns>collection containing available report levels</returns>
        public static IEnumerable<ReportLevel> GetAvailableReportLevels(TestCaseNode testCaseNode)
        {
            var standardLevels = new List<ReportLevel>();
            if (!testCaseNode.IsRootTestCase)
                standardLevels.Add(InheritReportLevel);
            foreach (var reportLevel in Ranorex.ReportLevel.StandardValues)
                standardLevels.Add(reportLevel);
            var level = testCaseNode.ReportLevel;
            if (!Ranorex.ReportLevel.IsStandardValue(level) && !standardLevels.Contains(level))
                standardLevels.Add(level);
            return standardLevels;
        }

        /// <summary>
        /// Flag to decide, if with the data accessor returned data should be logged in the report
        /// </summary>
        public bool ShowTestData { get; set; }

        /// <summary>
        /// Flag to decide, if a consolidated PDF report should be created
        /// </summary>
        public bool CreateSingleReportPDF { get; set; }

        /// <summary>
        /// Flag to decide, if an individual PDF report should be created
        /// </summary>
        public bool CreateIndividualReportPDF { get; set; }


        /// <summary>
        /// Flag to determine if already existing PDF files should be overwritten or not
        /// </summary>
        public bool OverwriteFile { get; set; }

        /// <summary>
        /// Flag to decide, if images should be included in the pdf
        /// </summary>
        public bool IncludeImages { get; set; }

        /// <summary>
        /// Flag to decide, if recordings should be included in the pdf
        /// </summary>
        public bool IncludeRecordings { get; set; }

        /// <summary>
        /// the directory, where the pdf report should be written to
        /// </summary>
        public string SingleReportPDFDirectory { get; set; }

        /// <summary>
        /// the size of the images in the pdf, in percent of the page width (0 - 100)
        /// </summary>
        public int ImageSizeInPercentage { get; set; } = Defaults.ImageSizeInPercentage;

        /// <summary>
        /// the quality of the images in the pdf (0 - 100)
        /// </summary>
        public long ImageQuality { get; set; } = Defaults.ImageQuality;

        /// <summary>
        /// the general description of a report
        /// </summary>
        public string ReportDescription { get; set; }

        /// <summary>
        /// says if Success actions should be printed in the csv report
        /// </summary>
        public bool FilterSuccess { get; set; }

        /// <summary>
        /// says if Failed actions should be printed in the report
        /// </summary>
        public bool FilterFailed { get; set; }

        /// <summary>
        /// says if Blocked actions should be printed in the report
        /// </summary>
        public bool FilterBlocked { get; set; }

        /// <summary>
        /// says if the selected actions should be printed in the report
        /// </summary>
        public List<string> selectedActions { get; set; }

        // ---------------------------------------- CSV REPORT ------------------------

        /// <summary>
        /// says if CSV Export is Enabled
        /// </summary>
        public bool EnableCSVExport { get; internal set; }

        /// <summary>
        /// says if all colums should be printed in the report
        /// </summary>
        public bool ExportAllColumns { get; internal set; }

        /// <summary>
        /// List of Columns which should be printed in the csv report
        /// </summary>
        public List<string> ExportedColumnsList { get; internal set; }

        /// <summary>
        /// concats all the columns to one string to be able to store it in the .rxtst file
        /// </summary>
        private string selectedColumnsString()
        {
            if (ExportedColumnsList == null || ExportedColumnsList.Count == 0)
            {
                return "None";
            }
            var toreturn = "";
            for (int i = 0; i < this.ExportedColumnsList.Count; i++)
            {
                toreturn = toreturn + this.ExportedColumnsList[i];
                toreturn = toreturn + ",";
            }
            return toreturn.ToString();
        }


        /// <summary>
        /// concats all the actions to one string to be able to store it in the .rxtst file
        /// </summary>
        private string selectedActionsString()
        {
            if (this.selectedActions == null || this.selectedActions.Count == 0)
            {
                return string.Empty;
            }
            if (this.selectedActions.Count == Defaults.FilterActionsList.Count)
            {
                return "All";
            }
            var toreturn = "";
            for (int i = 0; i < this.selectedActions.Count; i++)
            {
                toreturn = toreturn + this.selectedActions[i];
                toreturn = toreturn + "|";
            }
            return toreturn.ToString();
        }

        /// <summary>
        /// convert a concatenated columns to a list
        /// </summary>
        private List<string> GetSelectedColumnns(string selectedColumnsString)
        {
            var toreturn = new List<string>();
            var fullSplitArray = selectedColumnsString.Split(',');
            foreach (string col in fullSplitArray)
            {
                if (col != "None" && col.Length > 0)
                {
                    toreturn.Add(col);
                }
            }
            return toreturn;
        }
        
        /// <summary>
        /// convert concatenated actions to a list
        /// </summary>
        private List<string> GetSelectedActions(string selectedActionsString)
        {
            var toreturn = new List<string>();
            if(selectedActionsString == "All"){
                toreturn = Defaults.FilterActionsList;
            }else{
                var fullSplitArray = selectedActionsString.Split('|');
                foreach (string act in fullSplitArray)
                {
                    if (act != "None" && act.Length > 0)
                    {
                        toreturn.Add(act);
                    }
                }
            }
            return toreturn;
        }
    }
}
