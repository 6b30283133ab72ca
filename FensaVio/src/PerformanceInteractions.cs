/*
 * Measures the performance of a client and server set-up during automated tests and writes the
 * results as XML files, an Excel workbook and rows in a SQL table. The Collect and Get methods
 * connect through _gcoreServerHelper, run statistic queries while a background task samples device
 * load, and leave their result in one of three shared export fields. The matching Write method
 * later serialises that field into a fixed subfolder, and WriteBandwidthInformationSqlDB reads the
 * viewer field. The combine methods read those subfolders back into one CombinedExport. The Get
 * methods search for the largest channel count that still meets an expected frame rate.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Ranorex;
using static FensaVio.AutomationHelperFunctions;
using Report = Ranorex.Report;
using DateTime = System.DateTime;

namespace FensaVio
{
    /// <summary>
    /// One instance holds the three shared export fields, so a Collect or Get call and the Write or
    /// SQL call that uses its data must run on the same instance, one after the other.
    /// </summary>
    public class PerformanceInteractions
    {
        /// <summary>
        /// Defaults to true. It gates most Report calls in this class, but the "Created folder"
        /// messages and two messages in the GTect limit search are reported even when it is false.
        /// </summary>
        private bool _ActivateRanorexOutput = true;
        /// <summary>
        /// Used only by WriteDeviceInformation to gather the device description that is saved to
        /// XML.
        /// </summary>
        private Software _software = new Software();
        /// <summary>
        /// Lists the files of each result subfolder for ReadPerformanceValuesFromFile, which loads
        /// the last listed file or every listed file depending on the section.
        /// </summary>
        private FileSystem _filesystem = new FileSystem();
        /// <summary>
        /// Tests the SQL connection, builds connection strings and runs the lookup and write
        /// statements for the bandwidth table.
        /// </summary>
        private SQLServerHelper sqlServerHelper = new SQLServerHelper();
        /// <summary>
        /// GetDevicePerformance runs in a background task while the statistics are measured, and
        /// StopCollectingValues is called before that task is waited on, so device load covers the
        /// whole measuring window.
        /// </summary>
        private PerformanceHelper _performanceHelper = new PerformanceHelper();
        /// <summary>
        /// A single helper reused by every measuring method. Each method connects at its start and
        /// disconnects at its end, and the limit searches also send setup changes and actions
        /// through it.
        /// </summary>
        private GCoreServerHelper _gcoreServerHelper = new GCoreServerHelper();
        /// <summary>
        /// Starts as an empty instance, so WriteViewerPerformanceDataToXml finds data even before
        /// any collection. The Collect and Get methods set it to null first and assign their new
        /// export only at the end, so a run that ends early leaves it null.
        /// </summary>
        private ViewerPerformanceExport _viewerPerformanceExport = new ViewerPerformanceExport();
        /// <summary>
        /// Same life cycle as the viewer field, filled by CollectDatabasePerformanceData or
        /// GetDatabasePerformanceLimit and read by WriteDatabasePerformanceDataToXML.
        /// </summary>
        private DatabasePerformanceExport _databasePerformanceExport = new DatabasePerformanceExport();
        /// <summary>
        /// Same life cycle as the viewer field, filled by CollectGTectPerformanceData or
        /// GetGTectPerformanceLimit and read by WriteGTectPerformanceDataToXML.
        /// </summary>
        private GTectPerformanceExport _gTectPerformanceExport = new GTectPerformanceExport();

        /// <summary>
        /// Enables console output of Ranorex
        /// </summary>
        public bool ActivateRanorexOutput
        {
            get => _ActivateRanorexOutput;
            set => _ActivateRanorexOutput = value;
        }

        /// <summary>
        /// Creates a xml files with the combined performance values from given folder
        /// </summary>
        /// <param name="sourceFolder">Folder of performanceValues</param>
        /// <param name="targetFolder">Folder to save combined performance values to</param>
        /// <param name="fileName">Xml file name</param>
        public void CreateCombinedPerformanceInformationFromXmlFiles(string sourceFolder, string targetFolder, string fileName)
        {
            // Each section is read inside its own try block, so a missing or unreadable subfolder
            // leaves only that part of the combined result null or empty and never stops the
            // export.
            var combinedResults = ReadPerformanceValuesFromFile(sourceFolder);
            // The fresh instances below serve only as sources of legend text, so every section of
            // the output gets its descriptions whether or not data for it was found.
            var completeLegend = new CompleteLegend();

            var testSpecification = new TestSpecification();
            var cameraDefinition = new CameraDefinition();
            var devicePerformance = new DevicePerformance();
            var deviceInformation = new DeviceInformation { OSInformation = new OSInformation(), HardwareInformation = new HardwareInformation() };
            var viewerStatistic = new ViewerStatistic();
            var mediaChannelStatistic = new MediaChannelStatistic();
            var databaseTotalStatistic = new DatabaseTotalStatistic();
            var gTectPerformance = new GTectPerformance();
            var gTectPerformanceAllChannel = new GTectPerformanceAllChannels();


            // Every legend goes into one CompleteLegend object attached to the combined result, so
            // the saved files carry the field descriptions once at the top level.
            completeLegend.TestSpecificationLegend = testSpecification.GetLegend();
            completeLegend.CameraDefinitionLegend = cameraDefinition.GetLegend();
            completeLegend.DevicePerformanceStatisticLegend = devicePerformance.GetLegend();
            completeLegend.DeviceLegend = deviceInformation.GetLegend();
            completeLegend.OsLegend = deviceInformation.OSInformation.GetLegend();
            completeLegend.HardwareLegend = deviceInformation.HardwareInformation.GetLegend();
            completeLegend.ViewerPerformanceLegend = viewerStatistic.GetLegend();
            completeLegend.ViewerChannelPerformanceLegend = mediaChannelStatistic.GetLegend();
            completeLegend.DatabasePerformanceLegend = databaseTotalStatistic.GetLegend();
            completeLegend.GTectPerformanceLegend = gTectPerformance.GetLegend();
            completeLegend.GTectChannelPerformanceLegend = gTectPerformanceAllChannel.GetLegend();


            // The legend must be attached before saving, because both files below serialise the
            // same combinedResults object.
            combinedResults.Legend = completeLegend;

            // Both files hold identical data and differ only in their name part and in the
            // stylesheet path passed to XmlSaveToFileEx. The format "yyyy-dd-M_HH-mm" gives the
            // year, a two-digit day, an unpadded month, then hours and minutes.
            XmlSaveToFileEx(targetFolder, DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_Detailed_" + fileName + ".xml", combinedResults, @"Stylesheets\PerformanceExportDetailed.xslt");
            XmlSaveToFileEx(targetFolder, DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_Summarized_" + fileName + ".xml", combinedResults, @"Stylesheets\PerformanceExportSummarized.xslt");

            // Only the target folder is reported, not the two file names.
            if (ActivateRanorexOutput)
            {
                Report.Info(string.Format("Finished writing combined performance export to: {0}", targetFolder));
            }
        }

        /// <summary>
        /// Writes the Testspecification to an .xml file
        /// </summary>
        /// <param name="folder"> Folder where Testspecification.xml should be saved. Testspecification subfolder will be created</param>
        /// <param name="fileName">FileName of xml file</param>
        /// <param name="tester">Name of tester</param>
        /// <param name="productType">Type of product e.g. GScope3000</param>
        /// <param name="testType">Type of performance check e.g. GCom limit test</param>
        /// <param name="testReason">Reason why test should be executed e.g. New drivers or Software</param>
        /// <param name="testDefinition">The definition of the test</param>
        /// <param name="testTarget">Target of this specific performance check</param>
        /// <param name="testDescription">Description of the test</param>
        /// <param name="testComment">Comment of tester</param>
        public void WriteTestspecification(string folder, string fileName, string tester, string productType, string testType, string testReason, string testDefinition, string testTarget, string testDescription, string testComment)
        {
            // Combining with a name that ends in a backslash makes the subfolder path end in a
            // separator. The combine methods look for this same "Testspecification" folder name.
            string subfolder = Path.Combine(folder, @"Testspecification\");
            var testSpecification = new TestSpecification();
            if (ActivateRanorexOutput)
            {
                Report.Info("Writing TestSpecification");
            }

            // Creating the folder here lets XmlSaveToFile write into a new results tree. The
            // message is reported even when ActivateRanorexOutput is false.
            if (!Directory.Exists(subfolder))
            {
                Directory.CreateDirectory(subfolder);
                Report.Info(string.Format("Created folder: {0}", subfolder));
            }

            // Null, empty and the literal "{empty value}" all count as missing. Each missing field
            // gets a prompt text, so the saved specification always has every field filled for
            // later editing.
            if (string.IsNullOrEmpty(tester) || tester == "{empty value}")
            {
                tester = "Name of Tester";
            }

            if (string.IsNullOrEmpty(productType) || productType == "{empty value}")
            {
                productType = "Enter the type of device under test (e.g GScope3000)";
            }

            if (string.IsNullOrEmpty(testType) || testType == "{empty value}")
            {
                testType = "Enter the type of the test (e.g Limit test)";
            }

            if (string.IsNullOrEmpty(testReason) || testReason == "{empty value}")
            {
                testReason = "Enter reason why this test is executed (e.g new Software, drivers...)";
            }

            if (string.IsNullOrEmpty(testDefinition) || testDefinition == "{empty value}")
            {
                testDefinition = "Enter the definition of the test (e.g which video source, seperated network...)";
            }

            if (string.IsNullOrEmpty(testTarget) || testTarget == "{empty value}")
            {
                testTarget = "Enter target of this test (e.g find the limit of what ever)";
            }

            if (string.IsNullOrEmpty(testDescription) || testDescription == "{empty value}")
            {
                testDescription = "Description of test";
            }

            if (string.IsNullOrEmpty(testComment) || testComment == "{empty value}")
            {
                testComment = "Comments of tester";
            }

            // All nine fields are copied after the defaults above, so none of them is empty in the
            // file.
            testSpecification.Tester = tester;
            // DateTimeOffset.Now.ToString uses the current culture and includes the UTC offset, so
            // the stored text depends on the machine running the test.
            testSpecification.Date = DateTimeOffset.Now.ToString();
            testSpecification.ProductType = productType;
            testSpecification.TestType = testType;
            testSpecification.TestReason = testReason;
            testSpecification.TestDefinition = testDefinition;
            testSpecification.TestTarget = testTarget;
            testSpecification.Description = testDescription;
            testSpecification.Comment = testComment;
            // The legend is stored inside the specification so the XML file carries the field
            // descriptions next to the values.
            testSpecification.Legend = testSpecification.GetLegend();
            // ReadPerformanceValuesFromFile loads only the last file listed in this folder, so
            // several specifications may pile up here and only one is used when combining.
            XmlSaveToFile(subfolder, DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_TestSpecification_" + fileName + ".xml", testSpecification);
        }

        /// <summary>
        /// Writes the device information to an .xml file
        /// </summary>
        /// <param name="folder">Folder where device information should be saved. DeviceInformation subfolder will be created</param>
        /// <param name="fileName">FileName of xml file</param>
        public void WriteDeviceInformation(string folder, string fileName)
        {
            // This is the folder name ReadPerformanceValuesFromFile looks for as
            // "DeviceInformation".
            var subfolder = Path.Combine(folder, @"DeviceInformation\");
            if (ActivateRanorexOutput)
            {
                Report.Info("Writing device information");
            }

            if (!Directory.Exists(subfolder))
            {
                Directory.CreateDirectory(subfolder);
                Report.Info(string.Format("Created folder: {0}", subfolder));
            }

            // The device description comes from the machine running this code, not from the server
            // named in the measuring calls.
            var dInfo = _software.GetDeviceInformation();

            // As with the specification, only the last file listed in this folder is used when
            // combining.
            XmlSaveToFile(subfolder, DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_DeviceInformation_" + fileName + ".xml", dInfo);
        }

        /// <summary>
        /// Writes the viewer performance information to an .xml file
        /// </summary>
        /// <param name="clientName">Name of client</param>
        /// <param name="folder">Folder where viewer performance information should be saved. ViewerPerformance subfolder will be created</param>
        /// <param name="fileName">FileName of xml file</param>
        /// <param name="durationSeconds">Duration for measuring the statistics seconds</param>
        [Obsolete("Method1 is deprecated, please use WriteViewerPerformanceDataToXml instead.")]
        public void WriteViewerPerformanceInformation(string clientName, string server, string username, string password, string folder, string fileName, string durationSeconds)
        {
            // Connects, measures, disconnects and writes in one call, while the newer pair splits
            // this into CollectViewerPerformanceData and WriteViewerPerformanceDataToXml.
            var subfolder = Path.Combine(folder, @"ViewerPerformance\");
            // The text is parsed through ConvertStringToInt64 and then narrowed, and
            // Convert.ToInt32 throws OverflowException for values outside the int range. No
            // fallback is applied here for zero or negative durations.
            int duration = Convert.ToInt32(ConvertStringToInt64(durationSeconds));
            var performanceExport = new ViewerPerformanceExport { GlobalStatistic = new Statistic(), CameraDefinition = new CameraDefinition() };
            try
            {
                // The underscore-separated parts of fileName become the camera definition through
                // SetCameraDefinition. A failure is only reported, and the export keeps its empty
                // CameraDefinition.
                performanceExport.CameraDefinition.SetCameraDefinition(fileName.Split('_'));
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }
            }

            if (ActivateRanorexOutput)
            {
                Report.Info("Writing Viewer performance information");
            }

            // Connection errors are not caught here, so a failed connect leaves this method before
            // anything is measured or written.
            _gcoreServerHelper.ConnectToServer(server, username, password);

            // Device sampling starts first and keeps running while the two statistic queries run
            // one after the other, since each is waited on before the next one starts.
            var devicePerformance = Task.Run(() => performanceExport.DevicePerformance = _performanceHelper.GetDevicePerformance());
            var viewerStatistic = Task.Run(() => performanceExport.GlobalStatistic.ViewerStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetAverageViewerStatistic(clientName, duration));
            viewerStatistic.Wait();
            var mediaStatistic = Task.Run(() => performanceExport.GlobalStatistic.MediaChannelStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetAverageMediaChannelStatistic(clientName, duration));
            mediaStatistic.Wait();
            // Sampling is told to stop only after both statistics are complete, and then its task
            // is waited on, so the device values span both measuring periods.
            _performanceHelper.StopCollectingValues();
            devicePerformance.Wait();
            if (ActivateRanorexOutput)
            {
                if (devicePerformance.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (viewerStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (mediaStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }
            }

            // Disposing the finished tasks releases their wait handles and does not affect the
            // values already written into performanceExport.
            devicePerformance.Dispose();
            viewerStatistic.Dispose();
            mediaStatistic.Dispose();
            // The server connection stays open through the measurement and is closed before the
            // file is written, so writing does not need the server.
            _gcoreServerHelper.DisconnectFromServer(server);

            // ViewedCameras is replaced by the number of per-channel media statistics. For
            // example, 12 channel entries give 12, whatever the viewer statistic reported.
            if (performanceExport?.GlobalStatistic?.ViewerStatistic?.ViewedCameras != null)
            {
                if (performanceExport?.GlobalStatistic?.MediaChannelStatistic?.MediaChannelStatistics != null)
                {
                    performanceExport.GlobalStatistic.ViewerStatistic.ViewedCameras =
                        performanceExport.GlobalStatistic.MediaChannelStatistic.MediaChannelStatistics.Count;
                }
            }

            // The folder is created only now, after measuring, so a measuring failure that throws
            // leaves no empty folder behind.
            if (!Directory.Exists(subfolder))
            {
                Directory.CreateDirectory(subfolder);
                Report.Info(string.Format("Created folder: {0}", subfolder));
            }

            // The file name carries the viewer tag and fileName, which is also the source of the
            // camera definition parsed above.
            XmlSaveToFile(subfolder, DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_ViewerPerformance_" + fileName + ".xml", performanceExport);
        }

        /// <summary>
        /// Writes the database performance information to an .xml file
        /// </summary>
        /// <param name="clientName">Name of client</param>
        /// <param name="folder">Folder where database recorder performance information should be saved. RecordingPerformance subfolder will be created</param>
        /// <param name="fileName">FileName of xml file</param>
        [Obsolete("Method1 is deprecated, please use WriteDatabasePerformanceDataToXML instead.")]
        public void WriteDatabasePerformanceInformation(string clientName, string server, string username, string password, string folder, string fileName)
        {
            // This is the folder name ReadPerformanceValuesFromFile looks for as
            // "RecordingPerformance".
            var subfolder = Path.Combine(folder, @"RecordingPerformance\");
            var performanceExport = new DatabasePerformanceExport { CameraDefinition = new CameraDefinition() };
            try
            {
                // Same parsing of fileName as in the viewer variant; a failure is reported and the
                // empty definition is kept.
                performanceExport.CameraDefinition.SetCameraDefinition(fileName.Split('_'));
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }
            }

            if (ActivateRanorexOutput)
            {
                Report.Info("Writing database performance information");
            }

            _gcoreServerHelper.ConnectToServer(server, username, password);

            // Device sampling runs alongside a single database statistic query, which takes no
            // duration argument here.
            var devicePerformance = Task.Run(() => performanceExport.DevicePerformance = _performanceHelper.GetDevicePerformance());
            var databasTotaleStatistic = Task.Run(() => performanceExport.DatabaseTotalStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetDatabaseTotalStatistic());
            databasTotaleStatistic.Wait();
            // Sampling stops only after the database statistic has returned, so its window is as
            // long as that one query.
            _performanceHelper.StopCollectingValues();
            devicePerformance.Wait();
            if (ActivateRanorexOutput)
            {
                if (devicePerformance.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (databasTotaleStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }
            }

            // Unlike the viewer variant, the tasks are not disposed before disconnecting.
            _gcoreServerHelper.DisconnectFromServer(server);

            if (!Directory.Exists(subfolder))
            {
                Directory.CreateDirectory(subfolder);
                Report.Info(string.Format("Created folder: {0}", subfolder));
            }

            // Written after disconnecting, under the recording tag, into the subfolder created
            // just before.
            XmlSaveToFile(subfolder, DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_RecordingPerformance_" + fileName + ".xml", performanceExport);
        }

        /// <summary>
        /// Writes the GTect performance information to an .xml file
        /// </summary>
        /// <param name="clientName">Name of client</param>
        /// <param name="folder">Folder where GTect performance information should be saved. GTectPerformance subfolder will be created</param>
        /// <param name="fileName">FileName of xml file</param>
        /// <param name="sensorType">GTect sensor type</param>
        /// <param name="durationSeconds">Duration for measuring the statistics seconds</param>
        [Obsolete("Method1 is deprecated, please use WriteGTectPerformanceDataToXML instead.")]
        public void WriteGTectPerformanceInformation(string clientName, string server, string username, string password, string folder, string fileName, string sensorType, string durationSeconds)
        {
            var subfolder = Path.Combine(folder, @"GTectPerformance\");
            // Zero or negative durations, such as "0" or "-5", fall back to 35 seconds, the same
            // value the limit searches use.
            int duration = Convert.ToInt32(ConvertStringToInt64(durationSeconds));
            if (duration <= 0)
            {
                duration = 35;
            }

            // The global statistic is created up front so the export has a place for the sensor
            // type before any data arrives.
            var gTectPerformanceExport = new GTectPerformanceExport { CameraDefinition = new CameraDefinition(), GTectCompleteStatistic = new GTectCompleteStatistic { GTectPerformance = new GTectGloblalStatistic() } };
            try
            {
                gTectPerformanceExport.CameraDefinition.SetCameraDefinition(fileName.Split('_'));
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }
            }

            if (ActivateRanorexOutput)
            {
                Report.Info("Writing GTect performance information");
            }

            // The sensor type is set on the preset object. If a global statistic is received
            // below, that object is replaced by the received one.
            gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance.GTectPerformance.SensorTypes = sensorType;

            _gcoreServerHelper.ConnectToServer(server, username, password);

            // Results go to locals captured by the task lambdas, so a null result can be told
            // apart after the waits without touching the export.
            GTectGloblalStatistic globalStatistic = null;
            GTectPerformanceAllChannels performanceAllChannels = null;

            var devicePerformance = Task.Run(() => gTectPerformanceExport.DevicePerformance = _performanceHelper.GetDevicePerformance());
            // The global and channel GTect statistics run one after the other, each for the same
            // duration, while device sampling runs through both.
            var gTectGlobalStatistic = Task.Run(() => globalStatistic = _gcoreServerHelper?.GCoreStatisticHelper.GetGTectGlobalStatistic(clientName, duration));
            gTectGlobalStatistic.Wait();
            var gTectChannelStatistic = Task.Run(() => performanceAllChannels = _gcoreServerHelper?.GCoreStatisticHelper.GetGTectChannelStatistic(clientName, duration));
            gTectChannelStatistic.Wait();

            // Sampling is stopped after both GTect queries, then its task is waited on.
            _performanceHelper.StopCollectingValues();
            devicePerformance.Wait();

            // A null global statistic keeps the preset object in the export and only reports a
            // failure.
            if (globalStatistic == null)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("Did not receive global GTect performance data");
                }
            }
            else
            {
                gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance = globalStatistic;
            }

            if (performanceAllChannels == null)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("Did not receive GTect Channel performance data");
                }
            }
            else
            {
                // AnalysedCameras is set to the number of channel entries received. For example, 8
                // channel entries give 8.
                if (gTectPerformanceExport?.GTectCompleteStatistic?.GTectPerformance?.GTectPerformance != null)
                {
                    gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance.GTectPerformance.AnalysedCameras = performanceAllChannels.GTectChannelPerformance.Count;
                }

                // The channel statistic is attached only when received; otherwise the export keeps
                // no channel data.
                gTectPerformanceExport.GTectCompleteStatistic.GTectChannelPerformance = performanceAllChannels;
            }

            if (ActivateRanorexOutput)
            {
                if (devicePerformance.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (gTectGlobalStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (gTectChannelStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }
            }

            // The null-conditional calls here are harmless, because each task variable was
            // assigned by Task.Run.
            devicePerformance?.Dispose();
            gTectGlobalStatistic?.Dispose();
            gTectChannelStatistic?.Dispose();

            _gcoreServerHelper.DisconnectFromServer(server);

            if (!Directory.Exists(subfolder))
            {
                Directory.CreateDirectory(subfolder);
                Report.Info(string.Format("Created folder: {0}", subfolder));
            }

            // The sensor type in the file name comes from the parameter, not from the export
            // object.
            XmlSaveToFile(subfolder, DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_" + sensorType + "_GTectPerformance_" + fileName + ".xml", gTectPerformanceExport);
        }

        /// <summary>
        /// Writes the viewer performance data to an .xml file
        /// </summary>
        /// <param name="folder">Folder where viewer performance data should be saved. ViewerPerformance subfolder will be created</param>
        /// <param name="fileName">FileName of xml file</param>
        public void WriteViewerPerformanceDataToXml(string folder, string fileName)
        {
            // This is the folder name the combine methods read back as "ViewerPerformance".
            var subfolder = Path.Combine(folder, @"ViewerPerformance\");
            var performanceExport = new ViewerPerformanceExport();

            // The field is non-null by default and after a completed Collect or Get call. It is
            // null only after one of those ended early, and then an empty export is written with a
            // failure report.
            if (_viewerPerformanceExport != null)
            {
                performanceExport = _viewerPerformanceExport;
            }
            else
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("No Viewer performance data collected! File will be empty");
                }

                // The fallback has empty statistics, so the file is still written and the combined
                // export still finds an entry.
                performanceExport = new ViewerPerformanceExport { GlobalStatistic = new Statistic(), CameraDefinition = new CameraDefinition() };
            }

            try
            {
                // A stored export may have no camera definition, so one is created before parsing
                // the file name.
                if (performanceExport?.CameraDefinition == null)
                {
                    performanceExport.CameraDefinition = new CameraDefinition();
                }

                // The camera definition is taken from fileName at write time and overwrites the
                // one in the shared export, so one collection written under two names carries two
                // different definitions in turn.
                performanceExport.CameraDefinition.SetCameraDefinition(fileName.Split('_'));
                // The legend is set only when parsing succeeds, because a throw from
                // SetCameraDefinition skips it.
                performanceExport.CameraDefinition.Legend = performanceExport.CameraDefinition.GetLegend();
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }
            }

            if (ActivateRanorexOutput)
            {
                Report.Info("Writing Viewer performance information");
            }

            if (!Directory.Exists(subfolder))
            {
                Directory.CreateDirectory(subfolder);
                Report.Info(string.Format("Created folder: {0}", subfolder));
            }

            // Legends are attached only to the parts that exist; missing parts stay null and are
            // left out of the XML.
            if (performanceExport.DevicePerformance != null)
            {
                performanceExport.DevicePerformance.Legend = performanceExport.DevicePerformance.GetLegend();
            }

            if (performanceExport.GlobalStatistic?.ViewerStatistic != null)
            {
                performanceExport.GlobalStatistic.ViewerStatistic.Legend = performanceExport.GlobalStatistic.ViewerStatistic.GetLegend();
            }

            if (performanceExport.GlobalStatistic?.MediaChannelStatistic != null)
            {
                performanceExport.GlobalStatistic.MediaChannelStatistic.Legend = performanceExport.GlobalStatistic.MediaChannelStatistic.GetLegend();
            }

            // The name is kept in a variable so the same path can be reported after saving.
            var xmlFile = DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_ViewerPerformance_" + fileName + ".xml";
            XmlSaveToFile(subfolder, xmlFile, performanceExport);

            if (ActivateRanorexOutput)
            {
                // The subfolder ends in a backslash, so plain concatenation gives the full file
                // path.
                Report.Info(string.Format("Viewer performance data written to: {0}", subfolder + xmlFile));
            }
        }

        /// <summary>
        /// Writes the database performance data to an .xml file
        /// </summary>
        /// <param name="folder">Folder where database recorder performance data should be saved. RecordingPerformance subfolder will be created</param>
        /// <param name="fileName">FileName of xml file</param>
        public void WriteDatabasePerformanceDataToXML(string folder, string fileName)
        {
            // This is the folder name the combine methods read back as "RecordingPerformance".
            var subfolder = Path.Combine(folder, @"RecordingPerformance\");

            var performanceExport = new DatabasePerformanceExport();

            // The field is null only after a database Collect or Get call that ended early; then
            // an empty export with a camera definition is written.
            if (_databasePerformanceExport != null)
            {
                performanceExport = _databasePerformanceExport;
            }
            else
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("No Database performance data collected! File will be empty");
                }

                performanceExport = new DatabasePerformanceExport { CameraDefinition = new CameraDefinition() };
            }

            try
            {
                if (performanceExport?.CameraDefinition == null)
                {
                    performanceExport.CameraDefinition = new CameraDefinition();
                }

                // As in the viewer write, fileName defines the camera set-up and replaces the one
                // in the stored export.
                performanceExport.CameraDefinition.SetCameraDefinition(fileName.Split('_'));
                performanceExport.CameraDefinition.Legend = performanceExport.CameraDefinition.GetLegend();
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }
            }

            if (ActivateRanorexOutput)
            {
                Report.Info("Writing database performance data");
            }

            if (!Directory.Exists(subfolder))
            {
                Directory.CreateDirectory(subfolder);
                Report.Info(string.Format("Created folder: {0}", subfolder));
            }

            // Legends are attached only to the parts that were collected.
            if (performanceExport.DevicePerformance != null)
            {
                performanceExport.DevicePerformance.Legend = performanceExport.DevicePerformance.GetLegend();
            }

            if (performanceExport.DatabaseTotalStatistic != null)
            {
                performanceExport.DatabaseTotalStatistic.Legend = performanceExport.DatabaseTotalStatistic.GetLegend();
            }

            // The recording tag and fileName form the name, so the combine step finds the file by
            // folder, not by name.
            var xmlFile = DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_RecordingPerformance_" + fileName + ".xml";
            XmlSaveToFile(subfolder, xmlFile, performanceExport);
            if (ActivateRanorexOutput)
            {
                Report.Info(string.Format("Database performance data written to: {0}", subfolder + xmlFile));
            }
        }

        /// <summary>
        /// Writes the GTect performance data to an .xml file
        /// </summary>
        /// <param name="folder">Folder where GTect performance data should be saved. GTectPerformance subfolder will be created</param>
        /// <param name="fileName">FileName of xml file</param>
        public void WriteGTectPerformanceDataToXML(string folder, string fileName)
        {
            // This is the folder name the combine methods read back as "GTectPerformance".
            var subfolder = Path.Combine(folder, @"GTectPerformance\");

            var gTectPerformanceExport = new GTectPerformanceExport();
            // The field is null only after a GTect Collect or Get call that ended early; then a
            // preset export with an empty global statistic is written.
            if (_gTectPerformanceExport != null)
            {
                gTectPerformanceExport = _gTectPerformanceExport;
            }
            else
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("No GTect performance data collected! File will be empty");
                }

                gTectPerformanceExport = new GTectPerformanceExport { CameraDefinition = new CameraDefinition(), GTectCompleteStatistic = new GTectCompleteStatistic { GTectPerformance = new GTectGloblalStatistic() } };
            }

            try
            {
                if (gTectPerformanceExport?.CameraDefinition == null)
                {
                    gTectPerformanceExport.CameraDefinition = new CameraDefinition();
                }

                // The camera definition comes from fileName, the same way as in the other write
                // methods.
                gTectPerformanceExport.CameraDefinition.SetCameraDefinition(fileName.Split('_'));
                gTectPerformanceExport.CameraDefinition.Legend = gTectPerformanceExport.CameraDefinition.GetLegend();
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }
            }

            if (ActivateRanorexOutput)
            {
                Report.Info("Writing GTect performance data");
            }

            if (!Directory.Exists(subfolder))
            {
                Directory.CreateDirectory(subfolder);
                Report.Info(string.Format("Created folder: {0}", subfolder));
            }

            // The device legend is attached only when device data exists.
            if (gTectPerformanceExport.DevicePerformance != null)
            {
                gTectPerformanceExport.DevicePerformance.Legend = gTectPerformanceExport.DevicePerformance.GetLegend();
            }

            // The GTect legends are attached to both the global and the channel statistic of the
            // stored export.
            if (gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance != null)
            {
                gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance.GTectPerformance.Legend = gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance.GTectPerformance.GetLegend();
                gTectPerformanceExport.GTectCompleteStatistic.GTectChannelPerformance.Legend = gTectPerformanceExport.GTectCompleteStatistic.GTectChannelPerformance.GetLegend();
            }

            // The sensor type in the name is read from the export, where the Collect and Get
            // methods store it after disconnecting.
            var xmlFile = DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_" + gTectPerformanceExport?.GTectCompleteStatistic.GTectPerformance.GTectPerformance.SensorTypes + "_GTectPerformance_" + fileName + ".xml";
            XmlSaveToFile(subfolder, xmlFile, gTectPerformanceExport);
            if (ActivateRanorexOutput)
            {
                Report.Info(string.Format("GTect performance data written to: {0}", subfolder + xmlFile));
            }
        }

        /// <summary>
        /// Looks for the capability of a device (for constant frames per channel) using the viewer.
        /// </summary>
        /// <param name="clientName">Name of client</param>
        /// <param name="server">Server</param>
        /// <param name="username">Server username</param>
        /// <param name="password">Server password</param>
        /// <param name="globalNumber">Global number of server</param>
        /// <param name="viewerClientNumber">Client number of viewer on server</param>
        public void GetViewerPerformanceLimit(string clientName, string server, string username, string password, string globalNumber, string viewerClientNumber)
        {
            // Both names are passed through CheckHostName before being used for the connection and
            // for the statistic queries.
            clientName = CheckHostName(clientName);
            server = CheckHostName(server);

            // Cleared first, so a run that throws leaves no stale result from an earlier run.
            _viewerPerformanceExport = null;
            var performanceExport = new ViewerPerformanceExport { GlobalStatistic = new Statistic(), CameraDefinition = new CameraDefinition() };

            if (ActivateRanorexOutput)
            {
                Report.Info("Finding Viewer performance limit");
            }

            // Connection errors are not caught, so a failed connect ends the method with the field
            // still null.
            _gcoreServerHelper.ConnectToServer(server, username, password);

            // The limit search runs alone first and changes the live connections on the viewer.
            // Its final pass ends without reconnecting, so the viewer stays on the last channel
            // count that met the target.
            var viewerStatistic = Task.Run(() => performanceExport.GlobalStatistic.ViewerStatistic = GetGViewLimit(clientName, globalNumber, viewerClientNumber));
            viewerStatistic.Wait();
            // Device load and media statistics are then measured together at that final count.
            var devicePerformance = Task.Run(() => performanceExport.DevicePerformance = _performanceHelper.GetDevicePerformance());
            // A fixed 35-second window is used, the same as the search uses for each step.
            var mediaStatistic = Task.Run(() => performanceExport.GlobalStatistic.MediaChannelStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetAverageMediaChannelStatistic(clientName, 35));
            mediaStatistic.Wait();
            // Sampling stops after the media statistic returns, so device load covers only this
            // final window and not the search.
            _performanceHelper.StopCollectingValues();
            devicePerformance.Wait();
            if (ActivateRanorexOutput)
            {
                if (devicePerformance.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (viewerStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (mediaStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }
            }

            devicePerformance.Dispose();
            viewerStatistic.Dispose();
            mediaStatistic.Dispose();
            _gcoreServerHelper.DisconnectFromServer(server);

            // The export is stored only after disconnecting, so WriteViewerPerformanceDataToXml
            // sees either null or a complete result.
            if (performanceExport != null)
            {
                _viewerPerformanceExport = performanceExport;
            }
        }

        /// <summary>
        /// Looks for the capability of a device (for constant frames per channel) using the Database recorder
        /// </summary>
        /// <param name="clientName">Name of the client</param>
        /// <param name="server">Server</param>
        /// <param name="username">Server username</param>
        /// <param name="password">Server password</param>
        public void GetDatabasePerformanceLimit(string clientName, string server, string username, string password)
        {
            // Both names are checked with CheckHostName before connecting.
            clientName = CheckHostName(clientName);
            server = CheckHostName(server);

            // Cleared first, so a failing run leaves null rather than an older result.
            _databasePerformanceExport = null;
            var performanceExport = new DatabasePerformanceExport { CameraDefinition = new CameraDefinition() };

            if (ActivateRanorexOutput)
            {
                Report.Info("Finding database performance limit");
            }

            _gcoreServerHelper.ConnectToServer(server, username, password);

            // The search restarts the server service several times and reconnects itself. It
            // returns the statistic of the last passing channel count.
            var databaseTotalStatistic = Task.Run(() => performanceExport.DatabaseTotalStatistic = GetDatabaseLimit(clientName, server, username, password));
            databaseTotalStatistic.Wait();
            // Device sampling starts only after the search is done, with the recorder still on its
            // last passing set-up.
            var devicePerformance = Task.Run(() => performanceExport.DevicePerformance = _performanceHelper.GetDevicePerformance());

            // The 20-second delay is the whole device sampling window, because nothing else is
            // measured in this method.
            Delay.Seconds(20);
            _performanceHelper.StopCollectingValues();
            devicePerformance.Wait();
            if (ActivateRanorexOutput)
            {
                if (devicePerformance.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (databaseTotalStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }
            }

            // Disconnects with the checked server name used for the connection.
            _gcoreServerHelper.DisconnectFromServer(server);

            if (performanceExport != null)
            {
                // The export is stored at the end for WriteDatabasePerformanceDataToXML to save.
                _databasePerformanceExport = performanceExport;
            }
        }

        /// <summary>
        /// Looks for the capability of a device (for constant frames per channel) using the GTect
        /// </summary>
        /// <param name="clientName">Name of client</param>
        /// <param name="server">Server</param>
        /// <param name="username">Server username</param>
        /// <param name="password">Server password</param>
        /// <param name="sensorType">Name of sensor (TrainX, TrainY, TrackY, GTectPlatform)</param>
        /// <param name="expectedChannelFps">Expected fps for this sensor</param>
        public void GetGTectPerformanceLimit(string clientName, string server, string username, string password, string sensorType, string expectedChannelFps)
        {
            // Both names are checked with CheckHostName before connecting.
            clientName = CheckHostName(clientName);
            server = CheckHostName(server);

            _gTectPerformanceExport = null;

            // The expected frames per second for one channel; the search multiplies it by the
            // channel count.
            long expectedFps = ConvertStringToInt64(expectedChannelFps);
            // The fully nested preset ensures the sensor type assignment after disconnecting has a
            // target even when the search returns null.
            var gTectPerformanceExport = new GTectPerformanceExport { CameraDefinition = new CameraDefinition(), GTectCompleteStatistic = new GTectCompleteStatistic { GTectPerformance = new GTectGloblalStatistic { GTectPerformance = new GTectPerformance() } } };
            if (ActivateRanorexOutput)
            {
                Report.Info("Finding GTect performance limit");
            }

            _gcoreServerHelper.ConnectToServer(server, username, password);

            GTectGloblalStatistic globalStatistic = null;
            GTectPerformanceAllChannels performanceAllChannels = null;

            // The search runs alone first and leaves the GTect set-up on its last passing channel
            // count.
            var gTectStatistic = Task.Run(() => globalStatistic = GetGTectLimit(clientName, sensorType, expectedFps));
            gTectStatistic.Wait();
            var devicePerformance = Task.Run(() => gTectPerformanceExport.DevicePerformance = _performanceHelper.GetDevicePerformance());
            // After the search, device load and the per-channel GTect statistic are measured
            // together over 35 seconds.
            var gTectChannelStatistic = Task.Run(() => performanceAllChannels = _gcoreServerHelper?.GCoreStatisticHelper.GetGTectChannelStatistic(clientName, 35));
            gTectChannelStatistic.Wait();

            _performanceHelper.StopCollectingValues();
            devicePerformance.Wait();

            // GetGTectLimit returns null after six missing statistics in a row, and then the
            // preset global statistic is kept.
            if (globalStatistic == null)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("Did not receive global GTect performance data");
                }
            }
            else
            {
                gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance = globalStatistic;
            }

            // A channel result without its channel list counts as not received.
            if (performanceAllChannels == null || performanceAllChannels.GTectChannelPerformance == null)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("Did not receive GTect Channel performance data");
                }
            }
            else
            {
                gTectPerformanceExport.GTectCompleteStatistic.GTectChannelPerformance = performanceAllChannels;
            }

            if (ActivateRanorexOutput)
            {
                if (devicePerformance.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (gTectStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (gTectChannelStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }
            }

            devicePerformance.Dispose();
            gTectStatistic.Dispose();
            gTectChannelStatistic.Dispose();
            _gcoreServerHelper.DisconnectFromServer(server);

            // Set after disconnecting on whichever global statistic is in place, the received one
            // or the preset.
            gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance.GTectPerformance.SensorTypes = sensorType;

            if (gTectPerformanceExport != null)
            {
                _gTectPerformanceExport = gTectPerformanceExport;
            }
        }

        /// <summary>
        /// Creates an xlsx file with the combined performance values from given folder
        /// </summary>
        /// <param name="sourceFolder">Folder of performanceValues</param>
        /// <param name="targetFolder">Folder to save combined performance values to</param>
        /// <param name="fileName">Xml file name</param>
        public void CreateCombinedPerformanceInformationFromXmlFilesToExcel(string sourceFolder, string targetFolder, string fileName)
        {
            // All sections of the source folder are loaded first; missing sections stay null and
            // give sheets with only titles or nothing.
            var combinedPerformance = ReadPerformanceValuesFromFile(sourceFolder);
            // ExcelPackage is disposed when the using block ends, so saving has to happen inside
            // it.
            using (var xlsx = new ExcelPackage())
            {
                // The five sheets are added first and then looked up by the same names to be
                // filled.
                xlsx.Workbook.Worksheets.Add("TestSpecification");
                xlsx.Workbook.Worksheets.Add("DeviceInformation");
                xlsx.Workbook.Worksheets.Add("ViewerPerformance");
                xlsx.Workbook.Worksheets.Add("DatabasePerformance");
                xlsx.Workbook.Worksheets.Add("GTectPerformance");
                CreateSpecificationWorksheet(xlsx.Workbook.Worksheets["TestSpecification"], combinedPerformance);
                CreateDeviceConfigurationWorksheet(xlsx.Workbook.Worksheets["DeviceInformation"], combinedPerformance);
                CreateGlobalViewerWorksheet(xlsx.Workbook.Worksheets["ViewerPerformance"], combinedPerformance);
                CreateGlobalRecordingWorksheet(xlsx.Workbook.Worksheets["DatabasePerformance"], combinedPerformance);
                CreateGlobalGTectWorksheet(xlsx.Workbook.Worksheets["GTectPerformance"], combinedPerformance);
                // The workbook is saved under a timestamp and fileName with the .xlsx extension,
                // inside the using block.
                ExcelSaveToFile(targetFolder, DateTime.Now.ToString("yyyy-dd-M_HH-mm") + "_" + fileName + ".xlsx", xlsx);
            }

            if (ActivateRanorexOutput)
            {
                Report.Info(string.Format("Finished writing combined performance export to: {0}", targetFolder));
            }
        }

        /// <summary>
        /// Fills a two-column sheet with labels in column A and values in column B, starting at row
        /// 2, then a legend block below.
        /// </summary>
        private ExcelWorksheet CreateSpecificationWorksheet(ExcelWorksheet testSpecificationSheet, CombinedExport combinedExport)
        {
            ExcelWorksheet excelWorksheet = testSpecificationSheet;
            List<object[]> cellData = null;
            // With no specification loaded, the sheet stays empty and only the styling below is
            // applied.
            if (combinedExport.TestSpecification != null)
            {
                cellData = new List<object[]>
                {
                    new object[] { "Tester:", combinedExport.TestSpecification.Tester },
                    new object[] { "Date:", combinedExport.TestSpecification.Date },
                    new object[] { "Product type:", combinedExport.TestSpecification.ProductType },
                    new object[] { "Test type:", combinedExport.TestSpecification.TestType },
                    new object[] { "Test reason:", combinedExport.TestSpecification.TestReason },
                    new object[] { "Test definition:", combinedExport.TestSpecification.TestDefinition },
                    new object[] { "Test target:", combinedExport.TestSpecification.TestTarget },
                    new object[] { "Test description:", combinedExport.TestSpecification.Description },
                    new object[] { "Test comment:", combinedExport.TestSpecification.Comment },
                };

                // The loop runs for i from 0 to 5, so 6 empty rows separate the values from the
                // legend.
                for (int i = 0; i <= 5; i++)
                {
                    cellData.Add(new object[] { });
                }

                cellData.Add(new object[] { "Legend" });
                // The legend comes from the loaded specification, one name and description pair
                // per row.
                foreach (var legend in combinedExport.TestSpecification.GetLegend())
                {
                    cellData.Add(new object[] { legend.Name, legend.Description });
                }

                // Loading starts at row 2, column A, so row 1 stays empty on this sheet.
                excelWorksheet.Cells[2, 1].LoadFromArrays(cellData);
            }

            // Alignment is set on the whole sheet, including cells filled later by other code.
            excelWorksheet.Cells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            excelWorksheet.Cells.Style.VerticalAlignment = ExcelVerticalAlignment.Top;
            excelWorksheet?.Cells[excelWorksheet?.Dimension?.Address].AutoFitColumns();
            // After auto-fitting, column B is fixed to width 100 with wrapping, so long values
            // wrap instead of widening the column.
            excelWorksheet.Column(2).Width = 100;
            excelWorksheet.Column(2).Style.WrapText = true;

            return excelWorksheet;
        }

        /// <summary>
        /// Fills the device sheet with fixed label rows, one row per CPU, memory module, graphics
        /// card and monitor, and a filtered legend.
        /// </summary>
        private ExcelWorksheet CreateDeviceConfigurationWorksheet(ExcelWorksheet deviceConfigurationSheet, CombinedExport combinedExport)
        {
            ExcelWorksheet excelWorksheet = deviceConfigurationSheet;
            // This first auto-fit runs on an empty sheet; the fit after loading sets the actual
            // widths.
            excelWorksheet.Cells.AutoFitColumns();

            if (combinedExport.DeviceInformation != null)
            {
                var cellData = new List<object[]>
                {
                    new object[] { "Client name", combinedExport.DeviceInformation.DeviceName },
                    new object[] { "GCore version", combinedExport.DeviceInformation.GCoreVersion },
                    new object[] { "GSim version", combinedExport.DeviceInformation.GSimVersion },
                    new object[] { "dotNET version", combinedExport.DeviceInformation.DotNetVersion },
                    new object[] { "OS name", combinedExport.DeviceInformation.OSInformation.OSName },
                    new object[] { "OS version", combinedExport.DeviceInformation.OSInformation.OSVersion },
                    new object[] { "OS architecture", combinedExport.DeviceInformation.OSInformation.OSArchitecture },
                    new object[] { "OS service pack", combinedExport.DeviceInformation.OSInformation.OSServicePack },
                    new object[] { "Mainboard manufactorer", combinedExport.DeviceInformation.HardwareInformation.MainboardInformation.Manufacturer },
                    new object[] { "Mainboard version", combinedExport.DeviceInformation.HardwareInformation.MainboardInformation.Version },
                    new object[] { "Mainboard serialnumber", combinedExport.DeviceInformation.HardwareInformation.MainboardInformation.SerialNumber },
                    new object[] { "Bios version", combinedExport.DeviceInformation.HardwareInformation.BiosInformation.BiosVersion },
                };

                // One row per entry in each hardware list, with extra columns for manufacturer,
                // capacity, driver or bounds.
                foreach (var cpu in combinedExport.DeviceInformation.HardwareInformation.CPUType)
                {
                    cellData.Add(new object[] { "CPU type:", cpu.Name });
                }

                foreach (var memory in combinedExport.DeviceInformation.HardwareInformation.MemoryInformation)
                {
                    cellData.Add(new object[] { "Memory:", memory.Manufactorer, memory.Capacity, memory.SerialNumber });
                }

                foreach (var graphicCard in combinedExport.DeviceInformation.HardwareInformation.GraficcardInformation)
                {
                    cellData.Add(new object[] { "Graphiccard: ", graphicCard.Device, graphicCard.Manufacturer, graphicCard.DriverVersion });
                }

                foreach (var monitor in combinedExport.DeviceInformation.HardwareInformation.MonitorInformation)
                {
                    cellData.Add(new object[] { "Monitor: ", monitor.DeviceName, monitor.WorkingArea, monitor.Bounds });
                }

                // Six empty rows, for i from 0 to 5, separate the data from the legend.
                for (int i = 0; i <= 5; i++)
                {
                    cellData.Add(new object[] { });
                }

                cellData.Add(new object[] { "Legend" });
                var newCellData = new List<object[]>();
                // A device legend entry is kept once for each row label that contains its name.
                // For example, a name contained in the "Memory:" label appears twice when two
                // memory modules are listed.
                foreach (var legend in combinedExport?.DeviceInformation.GetLegend())
                {
                    foreach (var obj in cellData)
                    {
                        if (obj[0] != null)
                        {
                            if (obj[0].ToString().Contains(legend?.Name))
                            {
                                newCellData.Add(new object[] { legend.Name, legend.Description });
                            }
                        }
                    }
                }

                // Hardware and OS legend entries are added without any filtering.
                foreach (var legend in combinedExport?.DeviceInformation?.HardwareInformation.GetLegend())
                {
                    newCellData.Add(new object[] { legend.Name, legend.Description });
                }

                foreach (var legend in combinedExport?.DeviceInformation?.OSInformation.GetLegend())
                {
                    newCellData.Add(new object[] { legend.Name, legend.Description });
                }

                // The legend rows follow the "Legend" header, and the whole list is loaded from
                // row 2 in column A.
                cellData.AddRange(newCellData);
                excelWorksheet.Cells[2, 1].LoadFromArrays(cellData);
            }

            excelWorksheet.Cells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            excelWorksheet?.Cells[excelWorksheet?.Dimension?.Address].AutoFitColumns();

            return excelWorksheet;
        }

        /// <summary>
        /// Builds a title row and one row per loaded viewer export, then a legend limited to the
        /// shown titles.
        /// </summary>
        private ExcelWorksheet CreateGlobalViewerWorksheet(ExcelWorksheet viewerWorkSheet, CombinedExport combinedExport)
        {
            ExcelWorksheet excelWorksheet = viewerWorkSheet;

            // Twelve titles; the data rows below must keep this same column order.
            var cellTitel = new List<string[]>
            {
                new string[]{ "Camera Type", "Scenario", "Resolution", "Codec", "Desired FPS per Channel", "Client name", "Total amount Viewers", "Total frames/s", "Total Viewer bandwidth MBit/s", "Total CPU usage", "Total device bandwidth MBit/s", "Execution Time" },
            };

            // The last column letter comes from its code point: 12 titles plus 64 gives 76, which
            // is "L", so the range is "A1:L1". This only works for up to 26 titles.
            var cellTitelRange = "A1:" + char.ConvertFromUtf32(cellTitel[0].Length + 64) + "1";
            // Bold is set on the title range before loading, and the style stays on the cells once
            // text is loaded.
            excelWorksheet.Cells[cellTitelRange].Style.Font.Bold = true;
            excelWorksheet.Cells[cellTitelRange].LoadFromArrays(cellTitel);
            var cellData = new List<object[]>();
            if (combinedExport.ViewerPerformanceExportList != null)
            {
                foreach (var viewerPerformance in combinedExport.ViewerPerformanceExportList)
                {
                    // A row that throws, for example when GlobalStatistic or its viewer part is
                    // missing, is skipped entirely, while the other rows stay.
                    try
                    {
                        // The client name here comes from the viewer statistic, while the
                        // recording and GTect sheets use the device name of the combined export.
                        cellData.Add(new object[] { viewerPerformance.CameraDefinition.CamType, viewerPerformance.CameraDefinition.Scenario, viewerPerformance.CameraDefinition.Resolution, viewerPerformance.CameraDefinition.Codec, viewerPerformance.CameraDefinition.FrameRate, viewerPerformance.GlobalStatistic.ViewerStatistic.ClientName, viewerPerformance.GlobalStatistic.ViewerStatistic.ViewedCameras, viewerPerformance.GlobalStatistic.ViewerStatistic.Fps, GetTotalViewerBandwidth(viewerPerformance), viewerPerformance.DevicePerformance?.CpuUsageTotal, viewerPerformance.DevicePerformance?.NetworkUsageMBit, viewerPerformance.DevicePerformance?.LastCheckTime });
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                // Six empty rows, for i from 0 to 5, separate the data from the legend.
                for (int i = 0; i <= 5; i++)
                {
                    cellData.Add(new object[] { });
                }

                cellData.Add(new object[] { "Legend" });
                // Only legend entries whose name exactly matches a title are listed.
                foreach (var legend in new CameraDefinition().GetLegend())
                {
                    if (cellTitel[0].FirstOrDefault(x => x == legend.Name) != null)
                    {
                        cellData.Add(new object[] { legend.Name, legend.Description });
                    }
                }

                var viewerStatistic = new ViewerStatistic();
                viewerStatistic.GetLegend();
                foreach (var legend in viewerStatistic.GetLegend())
                {
                    if (cellTitel[0].FirstOrDefault(x => x == legend.Name) != null)
                    {
                        cellData.Add(new object[] { legend.Name, legend.Description });
                    }
                }

                // This row is added by hand because the bandwidth column is computed by
                // GetTotalViewerBandwidth and has no legend entry of its own.
                cellData.Add(new object[] { "Total Viewer bandwidth MBit/ s", "Bandwith measured by the viewer" });
                foreach (var legend in new DevicePerformance().GetLegend())
                {
                    // The "Execution Time" entry of the device legend is left out even though that
                    // title exists.
                    if (cellTitel[0].FirstOrDefault(x => x == legend.Name) != null && legend.Name != "Execution Time")
                    {
                        cellData.Add(new object[] { legend.Name, legend.Description });
                    }
                }

                // Data and legend go in from row 2, directly under the title row.
                excelWorksheet.Cells[2, 1].LoadFromArrays(cellData);
            }

            // The filter buttons cover only the title range, A1 through the last title.
            excelWorksheet.Cells[cellTitelRange].AutoFilter = true;
            excelWorksheet.Cells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            excelWorksheet?.Cells[excelWorksheet?.Dimension?.Address].AutoFitColumns();

            return excelWorksheet;
        }

        /// <summary>
        /// Adds the average stream bytes per second over all media channels of one export and
        /// converts the sum to megabits per second.
        /// </summary>
        private double GetTotalViewerBandwidth(ViewerPerformanceExport viewerPerformance)
        {
            double returnVal = 0.0;

            // Without media channel statistics the sum stays 0 and the method returns 0.
            if (viewerPerformance?.GlobalStatistic?.MediaChannelStatistic != null)
            {
                foreach (var obj in viewerPerformance.GlobalStatistic.MediaChannelStatistic.MediaChannelStatistics)
                {
                    returnVal += obj.ChannelStatisticValues.AverageStreamBytePerSecond;
                }
            }

            // Bytes are multiplied by 8 and divided by 1,000,000. For example, three channels at
            // 1,250,000 bytes per second give 3,750,000, which becomes 30 Mbit/s.
            if (returnVal > 0.0)
            {
                returnVal = (returnVal * 8.0) / 1000000.0;
            }

            // Rounded to two decimals for display in the sheet.
            return Math.Round(returnVal, 2);
        }

        /// <summary>
        /// Builds the recording sheet from the loaded database exports, with the same layout as the
        /// viewer sheet.
        /// </summary>
        private ExcelWorksheet CreateGlobalRecordingWorksheet(ExcelWorksheet recordingWorkSheet, CombinedExport combinedExport)
        {
            ExcelWorksheet excelWorksheet = recordingWorkSheet;

            var cellTitel = new List<string[]>
            {
                new string[]{ "Camera Type", "Scenario", "Resolution", "Codec", "Desired FPS per Channel", "Client name", "Recorded total Channels", "Total frames/s", "Video bandwith in MB/s", "Total CPU usage", "Total device bandwidth MBit/s", "Execution Time" },
            };

            // Twelve titles again give the range "A1:L1".
            var cellTitelRange = "A1:" + char.ConvertFromUtf32(cellTitel[0].Length + 64) + "1";
            excelWorksheet.Cells[cellTitelRange].Style.Font.Bold = true;
            excelWorksheet.Cells[cellTitelRange].LoadFromArrays(cellTitel);

            var cellData = new List<object[]>();
            if (combinedExport?.DatabasePerformanceExportList != null)
            {
                foreach (var databasePerformance in combinedExport.DatabasePerformanceExportList)
                {
                    // Every part is read through a null-conditional access, so a missing part
                    // gives an empty cell, and only other errors drop the row.
                    try
                    {
                        // The client name is the device name of the combined export, so every row
                        // shows the same name.
                        cellData.Add(new object[] { databasePerformance.CameraDefinition?.CamType, databasePerformance.CameraDefinition?.Scenario, databasePerformance.CameraDefinition?.Resolution, databasePerformance.CameraDefinition?.Codec, databasePerformance.CameraDefinition?.FrameRate, combinedExport?.DeviceInformation?.DeviceName, databasePerformance.DatabaseTotalStatistic?.RecordedCameras, databasePerformance.DatabaseTotalStatistic?.VideoSamplesPerSecond, databasePerformance.DatabaseTotalStatistic?.VideoMBPerSecond, databasePerformance.DevicePerformance?.CpuUsageTotal, databasePerformance.DevicePerformance?.NetworkUsageMBit, databasePerformance.DevicePerformance?.LastCheckTime });
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                // Six empty rows, for i from 0 to 5, separate the data from the legend.
                for (int i = 0; i <= 5; i++)
                {
                    cellData.Add(new object[] { });
                }

                cellData.Add(new object[] { "Legend" });
                foreach (var legend in new CameraDefinition().GetLegend())
                {
                    if (cellTitel[0].FirstOrDefault(x => x == legend.Name) != null)
                    {
                        cellData.Add(new object[] { legend.Name, legend.Description });
                    }
                }

                // Legend entries come from a fresh DatabaseTotalStatistic and are kept only when
                // their name matches a title.
                foreach (var legend in new DatabaseTotalStatistic().GetLegend())
                {
                    if (cellTitel[0].FirstOrDefault(x => x == legend.Name) != null)
                    {
                        cellData.Add(new object[] { legend.Name, legend.Description });
                    }
                }

                // Device legend entries are filtered the same way, leaving out "Execution Time".
                foreach (var legend in new DevicePerformance().GetLegend())
                {
                    if (cellTitel[0].FirstOrDefault(x => x == legend.Name) != null && legend.Name != "Execution Time")
                    {
                        cellData.Add(new object[] { legend.Name, legend.Description });
                    }
                }

                excelWorksheet.Cells[2, 1].LoadFromArrays(cellData);
            }

            // The title row gets an auto-filter before the final alignment and column fitting.
            excelWorksheet.Cells[cellTitelRange].AutoFilter = true;
            excelWorksheet.Cells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            excelWorksheet?.Cells[excelWorksheet?.Dimension?.Address].AutoFitColumns();

            return excelWorksheet;
        }

        /// <summary>
        /// Builds the GTect sheet from the loaded GTect exports, with one row per export.
        /// </summary>
        private ExcelWorksheet CreateGlobalGTectWorksheet(ExcelWorksheet gtectWorkSheet, CombinedExport combinedExport)
        {
            ExcelWorksheet excelWorksheet = gtectWorkSheet;

            var cellTitel = new List<string[]>
            {
                new string[]{ "Camera Type", "Scenario", "Resolution", "Codec", "Desired FPS per Channel", "Client name", "Sensor type", "Analysed total Channels", "Total frames/s", "Total CPU usage", "Total device bandwidth MBit/s", "Execution Time" },
            };

            // Twelve titles give the range "A1:L1".
            var cellTitelRange = "A1:" + char.ConvertFromUtf32(cellTitel[0].Length + 64) + "1";
            excelWorksheet.Cells[cellTitelRange].Style.Font.Bold = true;
            excelWorksheet.Cells[cellTitelRange].LoadFromArrays(cellTitel);
            var cellData = new List<object[]>();
            if (combinedExport?.GtectPerformanceExportList != null)
            {
                foreach (var gtectPerformance in combinedExport.GtectPerformanceExportList)
                {
                    try
                    {
                        // The frames column shows ImageCountSummary, and the execution time comes
                        // from the GTect statistic rather than from the device performance. A
                        // missing CameraDefinition throws and drops the row.
                        cellData.Add(new object[] { gtectPerformance.CameraDefinition.CamType, gtectPerformance.CameraDefinition.Scenario, gtectPerformance.CameraDefinition.Resolution, gtectPerformance.CameraDefinition.Codec, gtectPerformance.CameraDefinition.FrameRate, combinedExport?.DeviceInformation?.DeviceName, gtectPerformance.GTectCompleteStatistic?.GTectPerformance?.GTectPerformance?.SensorTypes, gtectPerformance.GTectCompleteStatistic?.GTectPerformance?.GTectPerformance?.AnalysedCameras, gtectPerformance.GTectCompleteStatistic?.GTectPerformance?.GTectPerformance?.ImageCountSummary, gtectPerformance.DevicePerformance?.CpuUsageTotal, gtectPerformance.DevicePerformance?.NetworkUsageMBit, gtectPerformance.GTectCompleteStatistic?.GTectPerformance?.GTectPerformance?.LastCheckTime });
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                // Six empty rows, for i from 0 to 5, separate the data from the legend.
                for (int i = 0; i <= 5; i++)
                {
                    cellData.Add(new object[] { });
                }

                cellData.Add(new object[] { "Legend" });
                foreach (var legend in new CameraDefinition().GetLegend())
                {
                    if (cellTitel[0].FirstOrDefault(x => x == legend.Name) != null)
                    {
                        cellData.Add(new object[] { legend.Name, legend.Description });
                    }
                }

                // Legend entries come from a fresh GTectPerformance and are kept only when their
                // name matches a title.
                foreach (var legend in new GTectPerformance().GetLegend())
                {
                    if (cellTitel[0].FirstOrDefault(x => x == legend.Name) != null)
                    {
                        cellData.Add(new object[] { legend.Name, legend.Description });
                    }
                }

                foreach (var legend in new DevicePerformance().GetLegend())
                {
                    if (cellTitel[0].FirstOrDefault(x => x == legend.Name) != null && legend.Name != "Execution Time")
                    {
                        cellData.Add(new object[] { legend.Name, legend.Description });
                    }
                }

                excelWorksheet.Cells[2, 1].LoadFromArrays(cellData);
            }

            // Same finishing steps as the other result sheets: filter on the titles, left
            // alignment and fitted columns.
            excelWorksheet.Cells[cellTitelRange].AutoFilter = true;
            excelWorksheet.Cells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            excelWorksheet?.Cells[excelWorksheet?.Dimension?.Address].AutoFitColumns();

            return excelWorksheet;
        }

        /// <summary>
        /// Builds one CombinedExport from the subfolders that the Write methods create. Each
        /// section has its own try block, so one failure only leaves that section unset.
        /// </summary>
        private CombinedExport ReadPerformanceValuesFromFile(string sourceFolder)
        {
            var combinedExport = new CombinedExport();
            try
            {
                // The folder names match the subfolders used by the Write methods.
                var specificationFolder = Path.Combine(sourceFolder, "Testspecification");
                if (Directory.Exists(specificationFolder))
                {
                    var specificationFiles = _filesystem.GetFilesFromDirectory(specificationFolder);
                    // Only the last file of the returned list is loaded. An empty folder makes
                    // Last throw InvalidOperationException, which is caught below as a warning,
                    // and TestSpecification stays null.
                    combinedExport.TestSpecification = XmlLoadFromFile<TestSpecification>(specificationFolder, specificationFiles.Last());
                }
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Warn(ex.Message);
                }
            }

            try
            {
                var deviceInformationFolder = Path.Combine(sourceFolder, "DeviceInformation");
                if (Directory.Exists(deviceInformationFolder))
                {
                    var deviceInformationFiles = _filesystem.GetFilesFromDirectory(Path.Combine(sourceFolder, "DeviceInformation"));
                    // As with the specification, only the last listed file is used, and an empty
                    // folder leaves DeviceInformation null.
                    combinedExport.DeviceInformation = XmlLoadFromFile<DeviceInformation>(deviceInformationFolder, deviceInformationFiles.Last());
                }
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Warn(ex.Message);
                }
            }

            try
            {
                var viewerPerformanceFolder = Path.Combine(sourceFolder, "ViewerPerformance");
                if (Directory.Exists(viewerPerformanceFolder))
                {
                    var viewerPerformanceExportFiles = _filesystem.GetFilesFromDirectory(viewerPerformanceFolder);
                    var viewerPerformanceExportTmpFiles = new List<ViewerPerformanceExport>();
                    // Each file is loaded in its own try block, so an unreadable file is reported
                    // and skipped without losing the others.
                    foreach (var file in viewerPerformanceExportFiles)
                    {
                        try
                        {
                            viewerPerformanceExportTmpFiles.Add(XmlLoadFromFile<ViewerPerformanceExport>(viewerPerformanceFolder, file));
                        }
                        catch (Exception ex)
                        {
                            if (ActivateRanorexOutput)
                            {
                                Report.Warn(ex.Message);
                            }
                        }
                    }

                    // An existing but empty or unreadable folder gives an empty array; a missing
                    // folder leaves the list null.
                    combinedExport.ViewerPerformanceExportList = viewerPerformanceExportTmpFiles.ToArray();
                }
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Warn(ex.Message);
                }
            }

            try
            {
                var databasePerformanceFolder = Path.Combine(sourceFolder, "RecordingPerformance");
                if (Directory.Exists(databasePerformanceFolder))
                {
                    // Same per-file loading as the viewer section, into
                    // DatabasePerformanceExportList.
                    var databasePerformanceExportFiles = _filesystem.GetFilesFromDirectory(databasePerformanceFolder);
                    var databasePerformanceExportTmpFiles = new List<DatabasePerformanceExport>();
                    foreach (var file in databasePerformanceExportFiles)
                    {
                        try
                        {
                            databasePerformanceExportTmpFiles.Add(XmlLoadFromFile<DatabasePerformanceExport>(databasePerformanceFolder, file));
                        }
                        catch (Exception ex)
                        {
                            if (ActivateRanorexOutput)
                            {
                                Report.Warn(ex.Message);
                            }
                        }
                    }

                    combinedExport.DatabasePerformanceExportList = databasePerformanceExportTmpFiles.ToArray();
                }
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Warn(ex.Message);
                }
            }

            try
            {
                var gTectPerformanceFolder = Path.Combine(sourceFolder, "GTectPerformance");
                if (Directory.Exists(gTectPerformanceFolder))
                {
                    // Same per-file loading again, into GtectPerformanceExportList.
                    var gTectPerformanceExportFiles = _filesystem.GetFilesFromDirectory(gTectPerformanceFolder);
                    var gTectPerformanceExportTmpFiles = new List<GTectPerformanceExport>();
                    foreach (var file in gTectPerformanceExportFiles)
                    {
                        try
                        {
                            gTectPerformanceExportTmpFiles.Add(XmlLoadFromFile<GTectPerformanceExport>(gTectPerformanceFolder, file));
                        }
                        catch (Exception ex)
                        {
                            if (ActivateRanorexOutput)
                            {
                                Report.Warn(ex.Message);
                            }
                        }
                    }

                    combinedExport.GtectPerformanceExportList = gTectPerformanceExportTmpFiles.ToArray();
                }
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Warn(ex.Message);
                }
            }

            // Sections whose folder is missing stay null, and the worksheet builders check for
            // null before filling rows.
            return combinedExport;
        }

        /// <summary>
        /// Collects the viewer performance values to the global variable _viewerPerformanceExport
        /// </summary>
        /// <param name="clientName">Client name</param>
        /// <param name="gcoreServer">GCore server</param>
        /// <param name="gcoreUsername">GCore username</param>
        /// <param name="gcorePassword">GCore password</param>
        /// <param name="durationSeconds">Duration of measuring</param>
        public void CollectViewerPerformanceData(string clientName, string gcoreServer, string gcoreUsername, string gcorePassword, string durationSeconds)
        {
            // Cleared first, so a connect failure below leaves null and the Write method reports
            // that no data was collected.
            _viewerPerformanceExport = null;
            // No fallback is applied here: zero or negative values are passed on as they are,
            // unlike the GTect collector.
            int duration = Convert.ToInt32(ConvertStringToInt64(durationSeconds));

            string gcoreIp = CheckHostName(gcoreServer);

            var performanceExport = new ViewerPerformanceExport { GlobalStatistic = new Statistic(), CameraDefinition = new CameraDefinition() };

            if (ActivateRanorexOutput)
            {
                Report.Info("Collecting Viewer performance data");
            }

            // Only the connect is guarded: on failure the method reports it and returns before
            // measuring, with the field still null.
            try
            {
                _gcoreServerHelper.ConnectToServer(gcoreIp, gcoreUsername, gcorePassword);
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }

                return;
            }

            // Same measuring pattern as the other methods: device sampling runs in the background
            // while the viewer and media statistics run one after the other.
            var devicePerformance = Task.Run(() => performanceExport.DevicePerformance = _performanceHelper.GetDevicePerformance());
            var viewerStatistic = Task.Run(() => performanceExport.GlobalStatistic.ViewerStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetAverageViewerStatistic(clientName, duration));
            viewerStatistic.Wait();
            var mediaStatistic = Task.Run(() => performanceExport.GlobalStatistic.MediaChannelStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetAverageMediaChannelStatistic(clientName, duration));
            mediaStatistic.Wait();
            // Sampling stops after both statistics, then its task is waited on, so device values
            // span the full window.
            _performanceHelper.StopCollectingValues();
            devicePerformance.Wait();

            if (ActivateRanorexOutput)
            {
                if (devicePerformance.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (viewerStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (mediaStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }
            }

            devicePerformance.Dispose();
            viewerStatistic.Dispose();
            mediaStatistic.Dispose();
            _gcoreServerHelper.DisconnectFromServer(gcoreServer);

            // ViewedCameras is overwritten with the number of per-channel media entries, for
            // example 12 entries give 12.
            if (performanceExport?.GlobalStatistic?.ViewerStatistic?.ViewedCameras != null)
            {
                if (performanceExport?.GlobalStatistic?.MediaChannelStatistic?.MediaChannelStatistics != null)
                {
                    performanceExport.GlobalStatistic.ViewerStatistic.ViewedCameras =
                        performanceExport.GlobalStatistic.MediaChannelStatistic.MediaChannelStatistics.Count;
                }
            }

            // Missing statistics are reported, but the partial export is still stored so a file
            // can be written.
            if (performanceExport?.GlobalStatistic?.ViewerStatistic == null && ActivateRanorexOutput)
            {
                Report.Failure("Did not receive global Viewer performance data");
            }

            if (performanceExport?.GlobalStatistic?.MediaChannelStatistic == null && ActivateRanorexOutput)
            {
                Report.Failure("Did not receive channel Viewer performance data");
            }

            // The result is stored for WriteViewerPerformanceDataToXml and
            // WriteBandwidthInformationSqlDB.
            if (performanceExport != null)
            {
                _viewerPerformanceExport = performanceExport;
            }

            if (ActivateRanorexOutput)
            {
                Report.Info("Finished collecting Viewer performance data");
            }
        }

        /// <summary>
        /// Collects the database performance values to the global variable _databasePerformanceExport
        /// </summary>
        /// <param name="clientName">Client name</param>
        /// <param name="gcoreServer">GCore server</param>
        /// <param name="gcoreUsername">GCore username</param>
        /// <param name="gcorePassword">GCore password</param>
        public void CollectDatabasePerformanceData(string clientName, string gcoreServer, string gcoreUsername, string gcorePassword)
        {
            // Cleared first, so a failed connect leaves null for the Write method to report.
            _databasePerformanceExport = null;

            string gcoreIp = CheckHostName(gcoreServer);

            var performanceExport = new DatabasePerformanceExport { CameraDefinition = new CameraDefinition() };

            if (ActivateRanorexOutput)
            {
                Report.Info("Collecting database performance data");
            }

            // On a connect failure the method reports it and returns before measuring.
            try
            {
                _gcoreServerHelper.ConnectToServer(gcoreIp, gcoreUsername, gcorePassword);
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }

                return;
            }

            // Device sampling runs while a single database statistic query runs; sampling stops
            // when that query returns.
            var devicePerformance = Task.Run(() => performanceExport.DevicePerformance = _performanceHelper.GetDevicePerformance());
            var dbStatistic = Task.Run(() => performanceExport.DatabaseTotalStatistic = _gcoreServerHelper.GCoreStatisticHelper.GetDatabaseTotalStatistic());
            dbStatistic.Wait();
            _performanceHelper.StopCollectingValues();
            devicePerformance.Wait();

            if (ActivateRanorexOutput)
            {
                if (devicePerformance.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (dbStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }
            }

            // Stored before disconnecting, unlike the viewer collector, which stores after.
            if (performanceExport != null)
            {
                _databasePerformanceExport = performanceExport;
            }

            _gcoreServerHelper.DisconnectFromServer(gcoreIp);

            if (ActivateRanorexOutput)
            {
                Report.Info("Finished collecting database performance data");
            }
        }

        /// <summary>
        /// Collects the GTect performance values to the global variable _gTectPerformanceExport
        /// </summary>
        /// <param name="clientName">Client name</param>
        /// <param name="gcoreServer">GCore server</param>
        /// <param name="gcoreUsername">GCore username</param>
        /// <param name="gcorePassword">GCore password</param>
        /// <param name="sensorType">GTect sensor type</param>
        /// <param name="durationSeconds">Measuring duration</param>
        public void CollectGTectPerformanceData(string clientName, string gcoreServer, string gcoreUsername, string gcorePassword, string sensorType, string durationSeconds)
        {
            // Cleared first, so an early return leaves null for the Write method to report.
            _gTectPerformanceExport = null;

            int duration = Convert.ToInt32(ConvertStringToInt64(durationSeconds));
            string gcoreIp = CheckHostName(gcoreServer);
            // Zero or negative durations, for example "0", fall back to 35 seconds.
            if (duration <= 0)
            {
                duration = 35;
            }

            // The fully nested preset makes the later AnalysedCameras and SensorTypes assignments
            // find a target even when nothing is received.
            var gTectPerformanceExport = new GTectPerformanceExport { CameraDefinition = new CameraDefinition(), GTectCompleteStatistic = new GTectCompleteStatistic { GTectPerformance = new GTectGloblalStatistic { GTectPerformance = new GTectPerformance() } } };
            if (ActivateRanorexOutput)
            {
                Report.Info("Collecting GTect performance information");
            }

            // On a connect failure the method reports it and returns before measuring.
            try
            {
                _gcoreServerHelper.ConnectToServer(gcoreIp, gcoreUsername, gcorePassword);
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }

                return;
            }

            GTectGloblalStatistic globalStatistic = null;
            GTectPerformanceAllChannels performanceAllChannels = null;

            var devicePerformance = Task.Run(() => gTectPerformanceExport.DevicePerformance = _performanceHelper.GetDevicePerformance());
            // The global and channel GTect statistics run one after the other over the same
            // duration, while device sampling runs through both.
            var gTectGlobalStatistic = Task.Run(() => globalStatistic = _gcoreServerHelper?.GCoreStatisticHelper.GetGTectGlobalStatistic(clientName, duration));
            gTectGlobalStatistic.Wait();
            var gTectChannelStatistic = Task.Run(() => performanceAllChannels = _gcoreServerHelper?.GCoreStatisticHelper.GetGTectChannelStatistic(clientName, duration));
            gTectChannelStatistic.Wait();

            _performanceHelper.StopCollectingValues();
            devicePerformance.Wait();

            if (globalStatistic == null)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("Did not receive global GTect performance data");
                }
            }
            else
            {
                // A received global statistic replaces the preset object; a missing one keeps the
                // preset and is only reported.
                gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance = globalStatistic;
            }

            if (performanceAllChannels == null)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("Did not receive GTect Channel performance data");
                }
            }
            else
            {
                // AnalysedCameras is set to the number of channel entries, for example 8 entries
                // give 8.
                if (gTectPerformanceExport?.GTectCompleteStatistic?.GTectPerformance?.GTectPerformance != null)
                {
                    gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance.GTectPerformance.AnalysedCameras = performanceAllChannels.GTectChannelPerformance.Count;
                }

                gTectPerformanceExport.GTectCompleteStatistic.GTectChannelPerformance = performanceAllChannels;
            }

            if (ActivateRanorexOutput)
            {
                if (devicePerformance.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (gTectGlobalStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }

                if (gTectChannelStatistic.Exception != null)
                {
                    Report.Failure(devicePerformance.Exception.Message);
                }
            }

            devicePerformance?.Dispose();
            gTectGlobalStatistic?.Dispose();
            gTectChannelStatistic?.Dispose();

            _gcoreServerHelper.DisconnectFromServer(gcoreIp);

            // The sensor type is written after disconnecting onto the global statistic in place,
            // so the Write method can use it in the file name.
            gTectPerformanceExport.GTectCompleteStatistic.GTectPerformance.GTectPerformance.SensorTypes = sensorType;

            // Stored without a null check, because the export object always exists at this point.
            _gTectPerformanceExport = gTectPerformanceExport;
            if (ActivateRanorexOutput)
            {
                Report.Info("Finished collecting GTect performance information");
            }
        }

        /// <summary>
        /// Searches for the largest number of live connections the viewer can hold while keeping
        /// the expected total frame rate. It returns the statistic of the last passing count with
        /// ViewedCameras set to it, or an empty statistic when no count passed. Exceptions are
        /// reported and end the search with what has passed so far.
        /// </summary>
        private ViewerStatistic GetGViewLimit(string clientName, string channelNumber, string viewerClientNumber)
        {
            var performanceStatistic = new ViewerStatistic();
            var finalViewerStatistic = new ViewerStatistic();

            try
            {
                // The per-stream frame rate of the given channel is read from the setup, and every
                // expected total is based on it.
                double fps = _gcoreServerHelper.GCoreSetupHelper.GetLiveStreamFrameRate(channelNumber);

                // The search starts at 16 connections and first steps up by 16.
                int sourcesToActivateTotal = 16;
                int sourcesToActivateStep = 16;
                // A count passes at 98% of the expected total. For example, 16 streams at 25 fps
                // expect 400, so 392 or more passes.
                double factorTolerance = 0.98;
                // Counts failing readings in a row. A step down needs two in a row, so a single
                // low reading only triggers a new measurement.
                int socketErrorCounter = 0;
                bool reconnectWaitingSequence = false;

                // The viewer scene is cleared and then the same channel is connected live as many
                // times as the current count.
                _gcoreServerHelper.GCoreActionsHelper.SendActionByString($"ViewerClearScene (Viewer: {viewerClientNumber})");
                _gcoreServerHelper.GCoreActionsHelper.SendViewerConnectLiveXTimes("1", channelNumber, sourcesToActivateTotal.ToString());

                if (ActivateRanorexOutput)
                {
                    Report.Info("Waiting for 30 seconds");
                }

                // A 30-second pause lets the new streams settle before the first reading.
                Thread.Sleep(30000);

                bool performanceLimitReached = false;
                // Holds the lowest count known to fail; it stays 0 until the first step down.
                int maxActiveSources = 0;

                while (!performanceLimitReached)
                {
                    // Each reading averages the viewer statistic over 35 seconds.
                    performanceStatistic = _gcoreServerHelper?.GCoreStatisticHelper.GetAverageViewerStatistic(clientName, 35);
                    // Convert.ToInt64 rounds the product to the nearest whole number, for example
                    // 16 × 12.5 gives 200.
                    var expectedFps = Convert.ToInt64((sourcesToActivateTotal * fps));

                    if (ActivateRanorexOutput)
                    {
                        Report.Info($"Expected framerate: {expectedFps}  ( {expectedFps * factorTolerance} ) received Framerate: {performanceStatistic.Fps} ");
                    }

                    // On a pass, the current count and statistic become the result, and the search
                    // tries a higher count.
                    if ((expectedFps * factorTolerance) <= performanceStatistic.Fps)
                    {
                        socketErrorCounter = 0;
                        finalViewerStatistic = performanceStatistic;
                        finalViewerStatistic.ViewedCameras = sourcesToActivateTotal;

                        // The step is halved when the next count would equal the known failing
                        // count. For example, with a failure at 48, a pass at 40 with step 8 gives
                        // step 4, so the next try is 44.
                        if (maxActiveSources == sourcesToActivateTotal + sourcesToActivateStep)
                        {
                            sourcesToActivateStep = GetActivationStep(sourcesToActivateStep);
                        }

                        sourcesToActivateTotal += sourcesToActivateStep;
                        reconnectWaitingSequence = true;

                        // The search ends when the next count equals the failing count, which only
                        // happens once the step has shrunk to 1. A pass at 47 with 48 known to
                        // fail ends with 47. The break comes before the reconnect, so the viewer
                        // stays at the last passing count.
                        if (maxActiveSources == sourcesToActivateTotal)
                        {
                            performanceLimitReached = true;
                            if (ActivateRanorexOutput)
                            {
                                Report.Info($"Finished performance test with {finalViewerStatistic.ViewedCameras} active channels");
                            }

                            break;
                        }
                    }

                    // The fail test uses the same threshold as the pass test, so exactly one of
                    // the two branches runs on each reading.
                    if ((expectedFps * factorTolerance) > performanceStatistic.Fps)
                    {
                        socketErrorCounter++;
                        if (socketErrorCounter >= 2)
                        {
                            // After the second failure in a row, the current count becomes the
                            // known failing count.
                            maxActiveSources = sourcesToActivateTotal;

                            // The step is halved when the last pass was exactly one step below.
                            // For example, a pass at 32 and a failure at 48 with step 16 give step
                            // 8, so the retry is 40. Failing at the first count gives 16 minus 16
                            // = 0, which equals the empty result, so the retry is 8.
                            if (finalViewerStatistic.ViewedCameras == sourcesToActivateTotal - sourcesToActivateStep)
                            {
                                sourcesToActivateStep = GetActivationStep(sourcesToActivateStep);
                            }

                            sourcesToActivateTotal -= sourcesToActivateStep;
                            reconnectWaitingSequence = true;
                            socketErrorCounter = 0;
                        }
                    }

                    if (ActivateRanorexOutput)
                    {
                        Report.Info("\n--------------------------------------------------------------------------------------------------------------------------------- \n" + $"Next test with {sourcesToActivateTotal} channels\n" + "---------------------------------------------------------------------------------------------------------------------------------");
                    }

                    // A reconnect after any change reloads the streamer, clears the four live
                    // scenes, connects the new count and waits 30 seconds before the next reading.
                    if (reconnectWaitingSequence)
                    {
                        _gcoreServerHelper.GCoreActionsHelper.SendCustomAction("65535", "ForceGBFStreamerReload");
                        _gcoreServerHelper.GCoreActionsHelper.SendActionByString($"VCClearSceneByName (Viewer: {viewerClientNumber}, Scene: \"LiveView_M1\")");
                        _gcoreServerHelper.GCoreActionsHelper.SendActionByString($"VCClearSceneByName (Viewer: {viewerClientNumber}, Scene: \"LiveView_M2\")");
                        _gcoreServerHelper.GCoreActionsHelper.SendActionByString($"VCClearSceneByName (Viewer: {viewerClientNumber}, Scene: \"LiveView_M3\")");
                        _gcoreServerHelper.GCoreActionsHelper.SendActionByString($"VCClearSceneByName (Viewer: {viewerClientNumber}, Scene: \"LiveView_M4\")");
                        _gcoreServerHelper.GCoreActionsHelper.SendViewerConnectLiveXTimes("1", channelNumber, sourcesToActivateTotal.ToString());
                        reconnectWaitingSequence = false;
                        if (ActivateRanorexOutput)
                        {
                            Report.Info("Waiting for 30 seconds");
                        }

                        Thread.Sleep(30000);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Error(ex.Message);
                }
            }

            // No upper bound is checked in this search; the loop ends only through the break or an
            // exception.
            return finalViewerStatistic;
        }

        /// <summary>
        /// Searches for the largest number of recorded channels that keeps the expected total
        /// recording rate, restarting the server service for each set-up. It returns the last
        /// passing statistic with RecordedCameras set, or an empty one if nothing passed.
        /// </summary>
        private DatabaseTotalStatistic GetDatabaseLimit(string clientName, string server, string username, string password)
        {
            var performanceStatistic = new DatabaseTotalStatistic();
            var finalDatabaseStatistic = new DatabaseTotalStatistic();

            try
            {
                // The search is capped at 1024 channels, starts at 128 and first steps up by 128.
                int maxAllowedSourcesToActivate = 1024;
                int sourcesToActivateTotal = 128;
                int sourcesToActivateStep = sourcesToActivateTotal;
                int maxActiveSources = 0;
                int socketErrorCounter = 0;
                double factorTolerance = 0.98;
                bool recorderRestartSequence = false;

                // The per-channel permanent recording rate is read from the setup, and every
                // expected total is based on it.
                double fps = _gcoreServerHelper.GCoreSetupHelper.GetPermanentRecordingFrameRate("1");
                // All 1024 channels are disabled first and then the first N are enabled, so
                // exactly N are active after the setup is sent.
                _gcoreServerHelper.GCoreSetupHelper.ActivateMediaChannelsInSetup("1", maxAllowedSourcesToActivate.ToString(), "false");
                _gcoreServerHelper.GCoreSetupHelper.ActivateMediaChannelsInSetup("1", sourcesToActivateTotal.ToString(), "true");
                _gcoreServerHelper.GCoreSetupHelper.SendSetupToServer("false");
                // The setup takes effect through a full service restart: a stop with a 30-second
                // kill timeout, a start, a wait of up to 60 seconds for Running, and a reconnect
                // because the restart drops the connection.
                AutomationCommon.Services.StopServiceAndKillWithTimeout("GCoreServer", "30");
                AutomationCommon.Services.StartService("GCoreServer");
                AutomationCommon.Services.CheckServiceState("GCoreServer", "Running", "60");
                _gcoreServerHelper.ReconnectToServer();

                // The wait is 180 seconds plus 5, so 185 seconds before the first reading.
                int waitTime = 180000;
                waitTime += 5000;
                if (ActivateRanorexOutput)
                {
                    Report.Info($"Waiting for {waitTime / 1000} seconds");
                }

                Thread.Sleep(waitTime);
                bool performanceLimitReached = false;

                while (!performanceLimitReached)
                {
                    // The database statistic takes no duration, and its VideoSamplesPerSecond is
                    // compared with the expected total.
                    performanceStatistic = _gcoreServerHelper?.GCoreStatisticHelper.GetDatabaseTotalStatistic();
                    var expectedFps = Convert.ToInt64((sourcesToActivateTotal * fps));
                    if (ActivateRanorexOutput)
                    {
                        Report.Info($"Expected framerate: {expectedFps}  ( {expectedFps * factorTolerance} ) received Framerate: {performanceStatistic.VideoSamplesPerSecond} ");
                    }

                    // On a pass the current count becomes the result, and the step is halved when
                    // the next count would reach the known failing count.
                    if ((expectedFps * factorTolerance) <= performanceStatistic.VideoSamplesPerSecond)
                    {
                        socketErrorCounter = 0;
                        finalDatabaseStatistic = performanceStatistic;
                        finalDatabaseStatistic.RecordedCameras = sourcesToActivateTotal;

                        if (maxActiveSources == sourcesToActivateTotal + sourcesToActivateStep)
                        {
                            sourcesToActivateStep = GetActivationStep(sourcesToActivateStep);
                        }

                        sourcesToActivateTotal += sourcesToActivateStep;
                        recorderRestartSequence = true;

                        // The search also ends once the next count passes 1024. Stepping by 128
                        // from 128 passes at 1024, the next count 1152 is over the cap, and the
                        // result is 1024. The break skips the restart, so the recorder keeps the
                        // last passing set-up.
                        if (maxActiveSources == sourcesToActivateTotal || sourcesToActivateTotal > maxAllowedSourcesToActivate)
                        {
                            performanceLimitReached = true;
                            if (ActivateRanorexOutput)
                            {
                                Report.Info($"Finished performance test with {finalDatabaseStatistic.RecordedCameras} active channels");
                            }

                            break;
                        }
                    }

                    // After two low readings in a row, the count becomes the known failing count
                    // and the next try is one halved step lower when the last pass was one step
                    // below.
                    if ((expectedFps * factorTolerance) > performanceStatistic.VideoSamplesPerSecond)
                    {
                        socketErrorCounter++;
                        if (socketErrorCounter >= 2)
                        {
                            maxActiveSources = sourcesToActivateTotal;

                            if (finalDatabaseStatistic.RecordedCameras == sourcesToActivateTotal - sourcesToActivateStep)
                            {
                                sourcesToActivateStep = GetActivationStep(sourcesToActivateStep);
                            }

                            sourcesToActivateTotal -= sourcesToActivateStep;
                            recorderRestartSequence = true;
                            socketErrorCounter = 0;
                        }
                    }

                    if (ActivateRanorexOutput)
                    {
                        Report.Info("\n--------------------------------------------------------------------------------------------------------------------------------- \n" + $"Next test with {sourcesToActivateTotal} channels\n" + "---------------------------------------------------------------------------------------------------------------------------------");
                    }

                    // The restart sequence repeats the initial set-up for the new count, followed
                    // by the same 185-second wait.
                    if (recorderRestartSequence)
                    {
                        _gcoreServerHelper.GCoreSetupHelper.ActivateMediaChannelsInSetup("1", maxAllowedSourcesToActivate.ToString(), "false");
                        _gcoreServerHelper.GCoreSetupHelper.ActivateMediaChannelsInSetup("1", sourcesToActivateTotal.ToString(), "true");
                        _gcoreServerHelper.GCoreSetupHelper.SendSetupToServer("false");
                        AutomationCommon.Services.StopServiceAndKillWithTimeout("GCoreServer", "30");
                        AutomationCommon.Services.StartService("GCoreServer");
                        AutomationCommon.Services.CheckServiceState("GCoreServer", "Running", "60");
                        _gcoreServerHelper.ReconnectToServer();
                        recorderRestartSequence = false;
                        waitTime = 180000;
                        waitTime += 5000;

                        if (ActivateRanorexOutput)
                        {
                            Report.Info($"Waiting for {waitTime / 1000} seconds");
                        }

                        Thread.Sleep(waitTime);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Error(ex.Message);
                }
            }

            return finalDatabaseStatistic;
        }

        /// <summary>
        /// Maps the frames per second added to a wait time in milliseconds: 24 or more gives
        /// 305,000, 8 to 23 gives 185,000 and below 8 gives 125,000. Every int falls in one of
        /// these ranges, so the final return is not reached.
        /// </summary>
        private int GetWaitTimeDBChanges(int addedFPS)
        {
            if (addedFPS >= 24)
            {
                return 305000;
            }

            if (addedFPS >= 8 && addedFPS < 24)
            {
                return 185000;
            }

            if (addedFPS < 8)
            {
                return 125000;
            }

            return 0;
        }

        /// <summary>
        /// Searches for the largest number of GTect channels of the given sensor type whose total
        /// image count reaches the expected rate. It returns the last passing statistic with
        /// AnalysedCameras set, the preset with 0 when nothing passed, or null after six missing
        /// statistics in a row.
        /// </summary>
        private GTectGloblalStatistic GetGTectLimit(string clientName, string sensorType, long expectedChannelFps)
        {
            var performanceStatistic = new GTectGloblalStatistic();
            var finalGTectStatistic = new GTectGloblalStatistic { GTectPerformance = new GTectPerformance() };
            try
            {
                int maxAllowedSourcesToActivate = 1024;
                // The rate comes from a long, so the floor applied below leaves it unchanged.
                double fps = expectedChannelFps;
                // The search starts at 16 channels and first steps up by 16.
                int sourcesToActivateTotal = 16;
                int sourcesToActivateStep = sourcesToActivateTotal;
                int socketErrorCounter = 0;
                // Counts readings in a row that return no GTect data; it is reset by any reading
                // that has data.
                int restartConfirm = 0;
                // A tolerance of 1 means the full expected count must be reached. For example, 16
                // channels at 10 fps need 160.
                double factorTolerance = 1;
                bool restartGTectSequence = false;

                // Sensor Type
                _gcoreServerHelper.GCoreSetupHelper.ActivateGTectChannelsInSetup("1", maxAllowedSourcesToActivate.ToString(), "false", sensorType);
                // As in the recorder search, all 1024 channels are disabled first and then the
                // first N are enabled for the sensor type.
                _gcoreServerHelper.GCoreSetupHelper.ActivateGTectChannelsInSetup("1", sourcesToActivateTotal.ToString(), "true", sensorType);
                _gcoreServerHelper.GCoreSetupHelper.SendSetupToServer("false");

                if (ActivateRanorexOutput)
                {
                    Report.Info("Waiting for 140 seconds");
                }

                // A 140-second pause lets the GTect channels start before the first reading.
                Thread.Sleep(140000);
                bool perfLimit = false;
                int setActiveChannels = 0;

                while (perfLimit == false)
                {
                    // Sensor Type
                    performanceStatistic = _gcoreServerHelper?.GCoreStatisticHelper.GetGTectGlobalStatistic(clientName, 35);
                    var expectedFps = Convert.ToInt64(sourcesToActivateTotal * (Math.Floor(fps)));
                    if (ActivateRanorexOutput)
                    {
                        Report.Info($"Expected framerate: {expectedFps}  ( {expectedFps * factorTolerance} ) received Framerate: {performanceStatistic?.GTectPerformance?.ImageCountSummary} ");
                    }

                    // Only a reading with GTect data is judged as pass or fail; a missing one goes
                    // to the retry branch.
                    if (performanceStatistic?.GTectPerformance != null)
                    {
                        restartConfirm = 0;
                        if (expectedFps * factorTolerance <= performanceStatistic?.GTectPerformance?.ImageCountSummary)
                        {
                            socketErrorCounter = 0;
                            finalGTectStatistic = performanceStatistic;
                            finalGTectStatistic.GTectPerformance.AnalysedCameras = sourcesToActivateTotal;
                            // As in the other searches, the step is halved when the next count
                            // would equal the known failing count.
                            if (setActiveChannels == sourcesToActivateTotal + sourcesToActivateStep)
                            {
                                sourcesToActivateStep = GetActivationStep(sourcesToActivateStep);
                            }

                            sourcesToActivateTotal += sourcesToActivateStep;
                            restartGTectSequence = true;
                            // The search ends on reaching the failing count or on passing 1024.
                            // The break comes before the restart, so the service keeps the last
                            // passing set-up.
                            if (setActiveChannels == sourcesToActivateTotal || sourcesToActivateTotal > maxAllowedSourcesToActivate)
                            {
                                if (ActivateRanorexOutput)
                                {
                                    Report.Info($"Finished performance test with {finalGTectStatistic.GTectPerformance.AnalysedCameras} active channels");
                                }

                                break;
                            }
                        }

                        if (expectedFps * factorTolerance > performanceStatistic?.GTectPerformance?.ImageCountSummary)
                        {
                            socketErrorCounter++;
                            if (socketErrorCounter >= 2)
                            {
                                // After two failures in a row, the current count becomes the
                                // failing count and the count drops by one step, halved when the
                                // last pass was one step below.
                                setActiveChannels = sourcesToActivateTotal;
                                if (finalGTectStatistic.GTectPerformance.AnalysedCameras == sourcesToActivateTotal - sourcesToActivateStep)
                                {
                                    sourcesToActivateStep = GetActivationStep(sourcesToActivateStep);
                                }

                                sourcesToActivateTotal -= sourcesToActivateStep;
                                restartGTectSequence = true;
                                socketErrorCounter = 0;
                            }
                        }
                    }
                    else
                    {
                        // Missing readings one and two only wait 120 seconds and read again.
                        // Readings three to five also step down as after a failure. The sixth ends
                        // the search with null.
                        restartConfirm++;
                        if (restartConfirm >= 3 && restartConfirm < 6)
                        {
                            setActiveChannels = sourcesToActivateTotal;
                            if (finalGTectStatistic.GTectPerformance.AnalysedCameras == sourcesToActivateTotal - sourcesToActivateStep)
                            {
                                sourcesToActivateStep = GetActivationStep(sourcesToActivateStep);
                            }

                            sourcesToActivateTotal -= sourcesToActivateStep;
                            restartGTectSequence = true;
                            // This message and the failure message below are reported even when
                            // ActivateRanorexOutput is false.
                            Report.Info($"Failed receiving GTect statistic for {restartConfirm} times. Reduced channels to activate to: {sourcesToActivateTotal}");
                        }

                        if (restartConfirm >= 6)
                        {
                            Report.Failure($"Failed receiving GTect statistic for {restartConfirm} times. Stopped test");
                            finalGTectStatistic = null;
                            break;
                        }
                        else
                        {
                            if (ActivateRanorexOutput)
                            {
                                Report.Info($"Did not receive GTect statistic for {restartConfirm} times. Waiting for another 120 seconds");
                            }

                            Thread.Sleep(120000);
                        }
                    }

                    // The search also ends when the count reaches 0. Failing from 16 with no pass
                    // steps down through 8, 4, 2 and 1 to 0, and the result keeps AnalysedCameras
                    // at 0.
                    if (sourcesToActivateTotal == 0)
                    {
                        if (ActivateRanorexOutput)
                        {
                            Report.Info($"Finished performance test with {sourcesToActivateTotal} active channels");
                        }

                        break;
                    }
                    else
                    {
                        if (ActivateRanorexOutput)
                        {
                            Report.Info("\n--------------------------------------------------------------------------------------------------------------------------------- \n" + $"Next test with {sourcesToActivateTotal} channels\n" + "---------------------------------------------------------------------------------------------------------------------------------");
                        }
                    }

                    // The new channel set-up is written while the GTect service is stopped: stop
                    // it with a 30-second kill timeout, confirm Stopped, send the setup, start it,
                    // confirm Running, then wait 125 seconds.
                    if (restartGTectSequence)
                    {
                        // Sensor Type
                        _gcoreServerHelper.GCoreSetupHelper.ActivateGTectChannelsInSetup("1", maxAllowedSourcesToActivate.ToString(), "false", sensorType);
                        _gcoreServerHelper.GCoreSetupHelper.ActivateGTectChannelsInSetup("1", sourcesToActivateTotal.ToString(), "true", sensorType);
                        AutomationCommon.Services.StopServiceAndKillWithTimeout("GCoreGTect", "30");
                        AutomationCommon.Services.CheckServiceState("GCoreGTect", "Stopped", "60");

                        _gcoreServerHelper.GCoreSetupHelper.SendSetupToServer("false");
                        AutomationCommon.Services.StartService("GCoreGTect");
                        AutomationCommon.Services.CheckServiceState("GCoreGTect", "Running", "60");

                        restartGTectSequence = false;
                        if (ActivateRanorexOutput)
                        {
                            Report.Info("Waiting for 125 seconds");
                        }

                        Thread.Sleep(125000);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Error(ex.Message);
                }
            }

            // Exceptions are reported above, and the last passing statistic is still returned.
            return finalGTectStatistic;
        }

        /// <summary>
        /// Halves an even step and turns any odd step into 1. For example, 16 gives 8, 4, 2, 1 and
        /// then stays at 1, while 12 gives 6, then 3, then 1.
        /// </summary>
        private int GetActivationStep(int lastStep)
        {
            if (lastStep % 2 == 0)
            {
                return lastStep / 2;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Writes the average bandwidth per channel to the bandwidth table using the global ViewerPerformanceData
        /// </summary>
        /// <param name="sqlDatabase">SQL database name</param>
        /// <param name="sqlInstance">SQL instance name</param>
        /// <param name="testDefinition">Name of test definition</param>
        public void WriteBandwidthInformationSqlDB(string sqlDatabase, string sqlInstance, string testDefinition)
        {
            // Stays empty when SetCameraDefinition throws below, and is then used as the test
            // definition value in the lookups.
            var renamedTestDefinition = string.Empty;
            // CheckEmptyValue is applied to the instance name only, not to the database name.
            sqlInstance = CheckEmptyValue(sqlInstance);
            var performanceExport = new ViewerPerformanceExport();

            // Needs data from a viewer Collect or Get call; the field's default empty instance
            // also counts as present.
            if (_viewerPerformanceExport != null)
            {
                performanceExport = _viewerPerformanceExport;
            }
            else
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure("No Viewer performance data collected! No data written.");
                }

                return;
            }

            try
            {
                // Parsing testDefinition changes the camera definition of the shared export, so a
                // later XML write shows this definition until it parses its own file name.
                performanceExport.CameraDefinition.SetCameraDefinition(testDefinition.Split('_'));
                // The lookup key joins scenario, resolution and codec with "~", in that order.
                renamedTestDefinition = $"{performanceExport.CameraDefinition.Scenario}~{performanceExport.CameraDefinition.Resolution}~{performanceExport.CameraDefinition.Codec}";
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }
            }

            // When the connection test fails, nothing is written and nothing is reported here.
            if (sqlServerHelper.TestSqlConnection(sqlDatabase, sqlInstance, string.Empty, "false", "30", "<sql-username>", "<sql-password>"))
            {
                if (ActivateRanorexOutput)
                {
                    Report.Info("Writing Bandwith information to SqlDB");
                }

                // Both media channel statistics and device performance are needed, because each
                // row uses the channel values and the total CPU usage.
                if (performanceExport?.GlobalStatistic?.MediaChannelStatistic != null && performanceExport.DevicePerformance != null)
                {
                    // One statement is built and run per media channel, each with its own freshly
                    // built connection string.
                    foreach (var statistic in performanceExport.GlobalStatistic.MediaChannelStatistic.MediaChannelStatistics)
                    {
                        string connectionString = sqlServerHelper.CreateConnectionString(sqlDatabase, sqlInstance, string.Empty, "false", "30", "<sql-username>", "<sql-password>");
                        var command = CreateBandwidthStatement(performanceExport, statistic, renamedTestDefinition, connectionString);

                        // A null command means a lookup found no matching definition, and that
                        // channel is skipped with a report.
                        if (command != null)
                        {
                            try
                            {
                                // A failing write is reported and the loop goes on with the next
                                // channel.
                                sqlServerHelper.ConnectionStringWriteToSQLDatabase(connectionString, command);
                            }
                            catch (Exception ex)
                            {
                                if (ActivateRanorexOutput)
                                {
                                    Report.Error(ex.Message);
                                }
                            }
                        }
                        else
                        {
                            if (ActivateRanorexOutput)
                            {
                                Report.Failure("SQL Statement was empty. Maybe the definition does not exist. No data written to database!");
                            }
                        }
                    }
                }
                else
                {
                    if (ActivateRanorexOutput)
                    {
                        Report.Failure("Did not receive bandwidth data. No data written to database!");
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the camera-type attribute and the test-definition value, then builds an insert
        /// when that pair has no row yet and an update otherwise. It returns null when either
        /// lookup finds nothing.
        /// </summary>
        private SqlCommand CreateBandwidthStatement(ViewerPerformanceExport performanceExport, PerformanceStatisticChannel statistic, string renamedTestDefinition, string connectionString)
        {
            SqlCommand command = null;
            var software = new Software();

            // This version string is written when GetGngVersion throws.
            string gngVersion = "0.0.0.0";

            try
            {
                gngVersion = software.GetGngVersion();
            }
            catch (Exception ex)
            {
                if (ActivateRanorexOutput)
                {
                    Report.Failure(ex.Message);
                }
            }

            // The attribute name is "Bandwidth-" followed by the camera type, "~" and the frame
            // rate of the parsed camera definition.
            var getCamTypesIdStatement = new SqlCommand($"select ID FROM [JobsParameterShare].[dbo].[Selvilix GmbH$JobsParam Attribute] where Name = @CamType");
            getCamTypesIdStatement.Parameters.AddWithValue("@CamType", $"Bandwidth-{performanceExport.CameraDefinition.CamType}~{performanceExport.CameraDefinition.FrameRate}");
            // Convert.ToString turns a null scalar result into an empty string, which the check
            // below treats as not found.
            string camTypeId = Convert.ToString(sqlServerHelper.ConnectionStringQuerySQLDatabase(connectionString, getCamTypesIdStatement));
            // Takes the ID of the first row holding this test-definition value under any
            // attribute.
            var getTestDefinitionIdStatement = new SqlCommand($"select top 1 ID FROM[JobsParameterShare].[dbo].[Selvilix GmbH$JobsParam Attribute Value] where[Value] = @TestDefinition");
            getTestDefinitionIdStatement.Parameters.AddWithValue("@TestDefinition", $"{renamedTestDefinition}");
            string testDefinitionId = Convert.ToString(sqlServerHelper.ConnectionStringQuerySQLDatabase(connectionString, getTestDefinitionIdStatement));

            if (!string.IsNullOrEmpty(camTypeId) && !string.IsNullOrEmpty(testDefinitionId))
            {
                // Checks whether the value already exists under this camera-type attribute; that
                // choice decides between insert and update.
                var getSchemaStatement = new SqlCommand($"select top 1 ID FROM[JobsParameterShare].[dbo].[Selvilix GmbH$JobsParam Attribute Value] where[Value] = @TestDefinition and [Attribute ID] = @CamType");
                getSchemaStatement.Parameters.AddWithValue("@TestDefinition", $"{renamedTestDefinition}");
                getSchemaStatement.Parameters.AddWithValue("@CamType", $"{camTypeId}");
                var testDefinitionForSchema = Convert.ToString(sqlServerHelper.ConnectionStringQuerySQLDatabase(connectionString, getSchemaStatement));

                if (string.IsNullOrEmpty(testDefinitionForSchema))
                {
                    // IDENTITY_INSERT is switched on so the insert can write an explicit ID, which
                    // reuses the test-definition ID found above and pairs it with the camera-type
                    // attribute.
                    command = new SqlCommand($"SET IDENTITY_INSERT[JobsParameterShare].[dbo].[Selvilix GmbH$JobsParam Attribute Value] ON; INSERT INTO[JobsParameterShare].[dbo].[Selvilix GmbH$JobsParam Attribute Value]([Attribute ID] ,[ID],[Value],[Numeric Value],[Blocked],[Channels],[Processor Load in _],[PerfIndex],[Corresponding FPS Rate],[Corresponing RES in Pixel],[updDatum], [Version])VALUES ( @CamType,@TestDefinition,@Value,@NumValue,@Blocked,@Channels,@ProcessorLoad,@PerformanceIndex,@FrameRate,@Resolution,SYSDATETIMEOFFSET(),@GngVersion)");
                }
                else
                {
                    // The update matches on both the ID and the attribute, and it resets Blocked
                    // to 0 and refreshes the date and version.
                    command = new SqlCommand($"UPDATE[JobsParameterShare].[dbo].[Selvilix GmbH$JobsParam Attribute Value] SET[Numeric Value] = @NumValue,[Blocked] = 0,[Channels] = @Channels,[Processor Load in _] = @ProcessorLoad,[PerfIndex] = @PerformanceIndex,[Corresponding FPS Rate] = @FrameRate,[Corresponing RES in Pixel] = @Resolution,[updDatum] = SYSDATETIMEOFFSET(),[Version] = @GngVersion WHERE Id = @TestDefinition and [Attribute ID] = @CamType");
                }

                // Parameters are added for both statement forms; the update does not use @Value or
                // @Blocked.
                command.Parameters.AddWithValue("@Value", $"{renamedTestDefinition}");
                command.Parameters.AddWithValue("@CamType", $"{camTypeId}");
                command.Parameters.AddWithValue("@TestDefinition", $"{testDefinitionId}");
                command.Parameters.AddWithValue("@NumValue", 0);
                command.Parameters.AddWithValue("@Blocked", 0);
                // Channels is the viewer counter of this one media channel.
                command.Parameters.AddWithValue("@Channels", statistic.ViewerCounter);
                command.Parameters.AddWithValue("@ProcessorLoad", performanceExport.DevicePerformance.CpuUsageTotal);
                // PerfIndex is the average video byte value divided by 1000. For example, 50,000
                // gives 50.
                command.Parameters.AddWithValue("@PerformanceIndex", statistic.ChannelStatisticValues.AverageVideoByte / 1000);
                command.Parameters.AddWithValue("@FrameRate", statistic.ChannelStatisticValues.FrameRateFps);
                // The resolution is stored as a pixel count. For example, 1920 by 1080 gives
                // 2,073,600.
                command.Parameters.AddWithValue("@Resolution", statistic.ChannelStatisticValues.ImageSizeX * statistic.ChannelStatisticValues.ImageSizeY);
                command.Parameters.AddWithValue("@GngVersion", gngVersion);
            }
            else
            {
                if (ActivateRanorexOutput)
                {
                    // The report names both lookup keys, because either one may be missing.
                    Report.Failure("One of the following definitions does not exists in database:\n" + $"Bandwidth-{performanceExport.CameraDefinition.CamType}~{performanceExport.CameraDefinition.FrameRate} \n" + renamedTestDefinition);
                }

                command = null;
            }

            return command;
        }
    }
}
