using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Ranorex.Common.Extensions;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.Tracing;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Extensions;
using Ranorex.Libs.WinApi;

namespace Ranorex
{
    /// <summary>
    /// This is the main reporting facility of Ranorex. Use this class to write
    /// any messages to the report log. The data will be passed to all attached
    /// loggers (see Library Reference for details).
    /// </summary>
    /// <remarks>
    /// Example:
    /// <code>
    /// Report.Setup(ReportLevel.Info, "logfile.xml", true);
    /// Report.Info("this is an info message");
    /// </code>
    /// </remarks>
    public class Report
    {
        private static readonly NLog.Logger nlogger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>Report categories used by the core.</summary>
        internal static class Categories
        {
            /// <summary>Messages of the plug-ins (technology specific element handling).</summary>
            public const string Plugins = "Plugins";
        }

        internal static string? NormalizeReportMessagePath(string path)
        {
            try
            {
                return FileSystem.NormalizePath(path);
            }
            catch (Exception ex)
            {
                nlogger.Error($"Failed to normalize path '{path}'. {ex}");
                return null;
            }
        }

        /// <summary>
        /// The singleton instance for all report related functionality.
        /// </summary>
        private static readonly Report instance = new Report();

        internal static readonly string NullString = "(null)";
        private readonly object lockObject = new object();
        internal static object SyncRoot
        {
            get { return instance.lockObject; }
        }

        private readonly Dictionary<string, string> customCategoryStyles = new Dictionary<string, string>();

        private readonly List<IReportLogger> loggers = new List<IReportLogger>();
        private bool running;
        private bool setupDone;
        private IReportLogger consoleLogger;
        private IReportLogger xmlLogger;
        private ReportLevel minimumReportLevel = ReportLevel.Info;
        private string defaultCategory = "User";


        /// <summary>
        /// Gets or sets the minimum report level. Every report message with lower level
        /// gets ignored/prefiltered.
        /// </summary>
        public static ReportLevel MinimumReportLevel
        {
            get { lock (SyncRoot) return instance.minimumReportLevel; }
            set { lock (SyncRoot) instance.minimumReportLevel = value; }
        }

        [Obsolete("This property has been deprecated, use MinimumReportLevel instead.", true)]
        public static ReportLevel CurrentReportLevel
        {
            get { return MinimumReportLevel; }
            set { MinimumReportLevel = value; }
        }

        /// <summary>
        /// Gets or sets the default category. 
        /// When using Info(), Debug(), etc. without a category, this category is used.
        /// Changing this property doesn't change categories of already logged report items.
        /// </summary>
        public static string DefaultCategory
        {
            get { lock (SyncRoot) return instance.defaultCategory; }
            set { lock (SyncRoot) instance.defaultCategory = value; }
        }

        /// <summary>
        /// Gets the dictionary of custom category styles for Ranorex Reporter.
        /// </summary>
        public static Dictionary<string, string> CustomCategoryStyles
        {
            get { return instance.customCategoryStyles; }
        }
      
        /// <summary>
        /// Copy report log file. If source log report contains images they will be copied in the
        /// same directory.
        /// </summary>
        /// <param name="sourceLog"></param>
        /// <param name="destinationReportFileName"></param>
        /// <param name="fileStream"></param>
        [Obsolete("Use Report.Copy(string sourceLog, string destinationReportFileName)")]
        public static void CopyToFileOrFileStream(string sourceLog, string destinationReportFileName, Stream fileStream)
        {
            CopyToFileOrFileStream(ReportEnvironment.CreateFromViewFilename(sourceLog, string.Empty), destinationReportFileName, fileStream);
        }
        /// <summary>
        /// Copy report log file. If source log report contains images they will be copied in the
        /// same directory.
        /// </summary>
        [Obsolete("Use Report.Copy(ReportEnvironment reportEnvironment, string destinationReportFileName)")]
        public static void CopyToFileOrFileStream(ReportEnvironment reportEnvironment, string destinationReportFileName, Stream fileStream)
        {
            Copy(reportEnvironment, destinationReportFileName);
        }

        /// <summary>
        /// Copy report log file. If source log report contains dependent files they will be copied in the
        /// given directory.
        /// </summary>
        /// <param name="sourceLog"></param>
        /// <param name="destinationReportFileName"></param>
        public static void Copy(string sourceLog, string destinationReportFileName)
        {
            Copy(ReportEnvironment.CreateFromViewFilename(sourceLog, string.Empty), destinationReportFileName);
        }

        /// <summary>
        /// Copy report log file. If source log report contains dependent files they will be copied in the
        /// given directory. Zipped and unzipped reports are converted depending on the file extensions.
        /// </summary>
        /// <param name="reportEnvironment"></param>
        /// <param name="destinationReportFileName"></param>
        public static void Copy(ReportEnvironment reportEnvironment, string destinationReportFileName)
        {
            if (reportEnvironment == null)
                throw new ArgumentNullException("reportEnvironment");
            if (string.IsNullOrEmpty(destinationReportFileName))
                throw new ArgumentNullException("destinationReportFileName");

            bool sourceIsZipped = HasZipReportFileExtension(reportEnvironment.ReportViewFilePath);
            bool targetIsZipped = HasZipReportFileExtension(destinationReportFileName);
            string targetDirectory = Path.GetDirectoryName(destinationReportFileName);
            string targetFileName = Path.GetFileName(destinationReportFileName);
            string targetBaseName = Path.GetFileNameWithoutExtension(destinationReportFileName);
            var files = FileAlias.CreateAsIdentity(reportEnvironment.GetDependentFiles());

            if (!sourceIsZipped && !targetIsZipped)
            {
                if (!IsReportFile(reportEnvironment.ReportViewFilePath))
                    throw new ArgumentException("The file '" + reportEnvironment.ReportDataFilePath + "' is not a valid Ranorex report file.", "reportEnvironment");

                files.Rename(reportEnvironment.ReportDataFileName, string.Format("{0}.{1}", targetFileName, FileExtensions.ReportDataExtension));
                files.Rename(reportEnvironment.ReportViewFileName, targetFileName);
                Libs.Copy.CopyFiles(files, targetDirectory);
                return;
            }

            if (sourceIsZipped && !targetIsZipped)
            {
                Libs.Zip.UnzipFiles(reportEnvironment.ReportZipFilePath, targetDirectory);
                return;
            }

            if (!sourceIsZipped && targetIsZipped)
            {
                if (!IsReportFile(reportEnvironment.ReportViewFilePath))
                    throw new ArgumentException("The file '" + reportEnvironment.ReportDataFilePath + "' is not a valid Ranorex report file.", "reportEnvironment");

                files.Rename(reportEnvironment.ReportDataFileName, string.Format("{0}.{1}.{2}", targetBaseName, FileExtensions.ReportExtension, FileExtensions.ReportDataExtension));
                files.Rename(reportEnvironment.ReportViewFileName, string.Format("{0}.{1}", targetBaseName, FileExtensions.ReportExtension));
                Libs.Zip.ZipFiles(files, destinationReportFileName);
                return;
            }

            Libs.Copy.CopyFiles(files, targetDirectory);
        }

        /// <summary>
        /// Zips the report and its dependent files into a zipped report file.
        /// </summary>
        /// <param name="reportEnvironment">The report to zip.</param>
        /// <param name="targetDirectory">Target directory; if empty, the report's directory is used.</param>
        /// <param name="zipReportFileName">Name of the zipped report file (placeholders are resolved).</param>
        public static void Zip(ReportEnvironment reportEnvironment, string targetDirectory, string zipReportFileName)
        {
            if (reportEnvironment == null)
                throw new ArgumentNullException("reportEnvironment");

            if (string.IsNullOrEmpty(targetDirectory))
                targetDirectory = reportEnvironment.ReportFileDirectory;

            zipReportFileName = TestReport.ResolvePlaceholders(zipReportFileName);
            zipReportFileName = Path.Combine(targetDirectory, Path.GetFileNameWithoutExtension(zipReportFileName) + "." + FileExtensions.ZippedReportExtension);
            Copy(reportEnvironment, zipReportFileName);
        }

        /// <summary>
        /// Zips the report and its dependent files into a zipped report file.
        /// </summary>
        /// <param name="sourceLog">The report view file to zip.</param>
        /// <param name="targetDirectory">Target directory; if empty, the report's directory is used.</param>
        /// <param name="zipReportFileName">Name of the zipped report file (placeholders are resolved).</param>
        public static void Zip(string sourceLog, string targetDirectory, string zipReportFileName)
        {
            Zip(ReportEnvironment.CreateFromViewFilename(sourceLog, string.Empty), targetDirectory, zipReportFileName);
        }

        internal static void Delete(string sourceLog)
        {
            Delete(ReportEnvironment.CreateFromViewFilename(sourceLog, string.Empty));
        }

        internal static bool TryDelete(string sourceLog)
        {
            ReportEnvironment? reportEnvironment;
            try
            {
                reportEnvironment = ReportEnvironment.CreateFromViewFilename(sourceLog, string.Empty);
            }
            catch (Exception e)
            {
                nlogger.Debug($"Failed to create report environment. {e}");
                return false;
            }
            try
            {
                Delete(reportEnvironment);
            }
            catch (Exception e)
            {
                nlogger.Debug($"Failed to delete report environment files. {e}");
                return false;
            }
            return true;
        }

        private static void Delete(ReportEnvironment environment)
        {
            var dependentFiles = environment.GetDependentFilesWithQualifiers();
            var standardFiles = getFilesByQualifier(ReportEnvironment.ReportFileQualifier.Default);
            standardFiles.ForAll(file => FileSystem.TryDeleteFile(file));
            var sharedFiles = getFilesByQualifier(ReportEnvironment.ReportFileQualifier.Shared);
            if (sharedFiles.Any())
            {
                var extensions = new[] { FileExtensions.ReportDataExtension }.Concat(FileExtensions.SupportedReportExtensions.Select(ext => ext.Value));
                var allNeededSharedFiles = extensions.SelectMany(getFilesByExtension);
                // if there are no such other files, we don't need the shared files anymore
                if (allNeededSharedFiles.IsEmpty())
                    sharedFiles.ForAll(file => FileSystem.TryDeleteFile(file));
            }

            // clean up potentially empty subdirectories
            standardFiles
                .Select(file => Path.GetDirectoryName(file))
                .Distinct()
                .Where(folder => Directory.Exists(folder) && Directory.EnumerateFileSystemEntries(folder).IsEmpty())
                .ForAll(folder => FileSystem.TryDeleteDirectory(folder));

            List<string> getFilesByQualifier(ReportEnvironment.ReportFileQualifier qualifier)
            {
                return dependentFiles
                    .Where(fKvp => fKvp.Value == qualifier)
                    .Select(fKvp => NormalizeReportMessagePath(fKvp.Key))
                    .Where(f => f != null && File.Exists(f) && FileSystem.TryEnsureFileIsWritable(f))
                    .ToList();
            }

            IEnumerable<string> getFilesByExtension(string ext)
            {
                return Directory.EnumerateFiles(Path.GetDirectoryName(sharedFiles.First()), "*" + ext);
            }
        }

        /// <summary>
        /// Unzips zipped Ranorex report file.
        /// </summary>
        /// <param name="zipReportFileName">Zipped report file name to unzip.</param>
        /// <param name="targetDirectory">Target directory to unzip zipped files and report data and view files to.</param>
        /// <returns>Full path to the view file (.rxlog) of the zipped Ranorex report file.</returns>
        public static string Unzip(string zipReportFileName, string targetDirectory)
        {
            if (string.IsNullOrEmpty(zipReportFileName))
                throw new ArgumentNullException("zipReportFileName");
            if (!File.Exists(zipReportFileName))
                throw new FileNotFoundException(zipReportFileName);

            var results = Libs.Zip.UnzipFiles(zipReportFileName, targetDirectory);
            foreach (var fileName in results)
            {
                if (("." + FileExtensions.ReportExtension).Equals(Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase))
                {
                    return fileName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Check report file has the correct file extension or not.
        /// </summary>
        /// <param name="reportFileName">the file name of the report</param>
        /// <returns></returns>
        public static bool HasZipReportFileExtension(string reportFileName)
        {
            return Path.GetExtension(reportFileName).Equals("." + FileExtensions.ZippedReportExtension,
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Check report file has the correct file extension or not.
        /// </summary>
        public static bool HasReportFileExtension(string reportFileName)
        {
            return Path.GetExtension(reportFileName).Equals("." + FileExtensions.ReportExtension,
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Check report data file has the correct double file extension or not.
        /// </summary>
        public static bool HasReportDataFileExtension(string reportFileName)
        {
            var pathElements = reportFileName.Split('.');

            if (pathElements.Length >= 2
               && pathElements[pathElements.Length - 2].Equals(FileExtensions.ReportExtension, StringComparison.OrdinalIgnoreCase)
               && pathElements[pathElements.Length - 1].Equals(FileExtensions.ReportDataExtension, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the given file is a valid Ranorex report file.
        /// </summary>
        /// <param name="reportFileName">file to check</param>
        /// <returns>true if it is a Ranorex report file, false otherwise</returns>
        public static bool IsReportFile(string reportFileName)
        {
            return IsReportFile(reportFileName, ".png;.xls;.jpg");
        }
        /// <summary>
        /// Checks if the given file is a valid Ranorex report file.
        /// </summary>
        /// <param name="reportFileName">file to check</param>
        /// <param name="fileFilter">file extension filter (semi-columns separation list of file extensions)</param>
        /// <returns>true if it is a Ranorex report file, false otherwise</returns>
        public static bool IsReportFile(string reportFileName, string fileFilter)
        {
            bool isValid = false;
            if (File.Exists(reportFileName))
            {
                if (HasZipReportFileExtension(reportFileName) || HasReportFileExtension(reportFileName))
                {
                    isValid = true;
                }
                else
                {
                    string ext = Path.GetExtension(reportFileName).ToLowerInvariant();
                    if ((ext != ".xml") && (fileFilter.ToLowerInvariant().Contains(ext)))
                        return false;

                    try
                    {
                        var settings = new XmlReaderSettings
                        {
                            CheckCharacters = false,
                            CloseInput = true,
                            ConformanceLevel = ConformanceLevel.Fragment,
                            IgnoreComments = true,
                            IgnoreProcessingInstructions = true,
                            IgnoreWhitespace = true,
                        };

                        var isReportDataFile = false;
                        // check if report data file exists
                        var reportDataFile = reportFileName + "." + FileExtensions.ReportDataExtension;
                        // use report data file name for check
                        if (!File.Exists(reportDataFile))
                        {
                            // no report data file exists -> use view file name for check
                            reportDataFile = reportFileName;
                            isReportDataFile = true;
                        }


                        using (var reader = XmlReader.Create(reportDataFile, settings))
                        {
                            reader.MoveToElement();

                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    isValid = reader.Name == (isReportDataFile ? "log" : "report");
                                    break;
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        nlogger.Info(() => "The file '" + reportFileName + "' is not a valid report. " + ex);
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Get the list of dependent file names based on the report file name. If the
        /// report file is XML-formatted, it will parse the file for <document> tags.
        /// </summary>
        [Obsolete("Use TestReport.ReportEnvironment.GetDependentFiles()")]
        public static IList<string> GetDependentFiles(string xmlReportFileName)
        {
            ReportEnvironment reportEnvironment
                = ReportEnvironment.CreateFromViewFilename(xmlReportFileName, string.Empty);

            return reportEnvironment != null ? reportEnvironment.GetDependentFiles() : null;
        }

        /// <summary>
        /// Setup reporting. This has to be called once per program run. If never called,
        /// a default logger is attached. If called multiple times, each call overwrites the
        /// previous setup.
        /// </summary>
        /// <param name="minLevel"></param>
        /// <param name="xmlReportFileName"></param>
        /// <param name="logToConsole"></param>
        /// <param name="appendExisting"></param>
        /// <remarks>
        /// Multiple calls to Setup() will replace the report logger.
        /// If the XML report will be replaced with the new report log (filename) or not is determined 
        /// by the value of <paramref name="appendExisting"/>:
        /// In case of <c>true</c> the existing report is extended with the new log items, otherwise the existing report
        /// is overwritten and replaced by the new report.
        /// </remarks>
        public static void Setup(ReportLevel minLevel, string xmlReportFileName, bool logToConsole, bool appendExisting)
        {
            XmlLogger.AppendExisting = appendExisting;
            SetupInternal(minLevel, xmlReportFileName, logToConsole, true);
        }

        /// <summary>
        /// Setup reporting. This has to be called once per program run. If never called,
        /// a default logger is attached. If called multiple times, each call overwrites the
        /// previous setup.
        /// </summary>
        /// <param name="minLevel"></param>
        /// <param name="xmlReportFileName"></param>
        /// <param name="logToConsole"></param>
        public static void Setup(ReportLevel minLevel, string xmlReportFileName, bool logToConsole)
        {
            XmlLogger.AppendExisting = false;
            SetupInternal(minLevel, xmlReportFileName, logToConsole, true);
        }

        /// <summary>
        /// Setup reporting to the console only, no XML report file.
        /// </summary>
        /// <param name="minLevel"></param>
        public static void Setup(ReportLevel minLevel)
        {
            Setup(minLevel, null, true);
        }

        /// <summary>
        /// Sets up default report (this is the default behaviour).
        /// </summary>
        /// <remarks>
        /// This will setup a ConsoleLogger and a XmlLogger. The Xml log will
        /// be written to the file specified by XmlLogger.DefaultLogFileName. The
        /// whole log files are overwritten for each program run.
        /// </remarks>
        public static void SetupDefault()
        {
            // overwrite log files
            Setup(ReportLevel.Info, XmlLogger.DefaultLogFileName, true, false);
        }

        /// <summary>
        /// Start the logging, implicitly called from the various Log methods
        /// </summary>
        public static void Start()
        {
            lock (SyncRoot)
            {
                if (instance.running)
                {
                    return;
                }

                foreach (IReportLogger logger in instance.loggers)
                {
                    StartLogger(logger);
                }

                instance.running = true;
            }
        }

        /// <summary>
        /// End the logging, implicitly called from the destructor.
        /// </summary>
        public static void End()
        {
            lock (SyncRoot)
            {
                if (!instance.running)
                {
                    return;
                }

                foreach (IReportLogger logger in instance.loggers)
                {
                    EndLogger(logger);
                }

                instance.running = false;
            }
        }

        /// <summary>
        /// Add another logger. This means each logging operation will be
        /// forwarded to each attached logger.
        /// </summary>
        /// <param name="logger"></param>
        public static void AttachLogger(IReportLogger logger)
        {
            lock (SyncRoot)
            {
                if (instance.loggers.Contains(logger))
                {
                    throw new RanorexException("Logger has already been attached.");
                }

                instance.loggers.Add(logger);

                if (instance.running)
                {
                    StartLogger(logger);
                }
            }
        }

        /// <summary>
        /// Detach a logger
        /// </summary>
        /// <param name="logger"></param>
        public static void DetachLogger(IReportLogger logger)
        {
            lock (SyncRoot)
            {
                if (!instance.loggers.Contains(logger))
                {
                    throw new RanorexException("Logger is not attached.");
                }

                instance.loggers.Remove(logger);

                if (instance.running)
                {
                    EndLogger(logger);
                }
            }
        }

        #region "Log" functions

        /// <summary>
        /// Logs a message with specified verbosity.
        /// All logs are passed to all loggers attached.
        /// </summary>
        /// <param name="level">verbosity level</param>
        /// <param name="message">message to log</param>
        public static void Log(ReportLevel level, string message)
        {
            Log(level, DefaultCategory, message);
        }

        /// <summary>
        /// Logs a message with specified verbosity.
        /// All logs are passed to all loggers attached.
        /// </summary>
        /// <param name="level">verbosity level</param>
        /// <param name="category">message category</param>
        /// <param name="message">message to log</param>
        public static void Log(ReportLevel level, string category, string message)
        {
            Log(level, category, message, true);
        }

        /// <summary>
        /// Logs a message with specified verbosity.
        /// All logs are passed to all loggers attached.
        /// </summary>
        /// <param name="level">verbosity level</param>
        /// <param name="message">message to log</param>
        /// <param name="category">message category</param>
        /// <param name="metaData">meta data</param>
        public static void Log(ReportLevel level, string category, string message, params IReportMetadata[] metaData)
        {
            Log(level, category, message, true, metaData);
        }

        /// <summary>
        /// Logs a message with specified verbosity. The message must contain valid,
        /// escaped HTML code. Loggers will likely include this HTML code verbatim in
        /// their output.
        /// All logs are passed to all loggers attached.
        /// </summary>
        /// <param name="level">verbosity level</param>
        /// <param name="category">message category</param>
        /// <param name="messageHtml">message to log</param>
        public static void LogHtml(ReportLevel level, string category, string messageHtml)
        {
            Log(level, category, messageHtml, false);
        }

        /// <summary>
        /// Logs a message with specified verbosity. The message must contain valid,
        /// escaped HTML code. Loggers will likely include this HTML code verbatim in
        /// their output.
        /// All logs are passed to all loggers attached.
        /// </summary>
        /// <param name="level">verbosity level</param>
        /// <param name="category">message category</param>
        /// <param name="messageHtml">message to log</param>
        /// <param name="metaData">meta data</param>
        public static void LogHtml(ReportLevel level, string category, string messageHtml, params IReportMetadata[] metaData)
        {
            Log(level, category, messageHtml, false, metaData);
        }

        /// <summary>
        /// Logs a message with specified verbosity. The message must contain valid,
        /// escaped HTML code. Loggers will likely include this HTML code verbatim in
        /// their output.
        /// All logs are passed to all loggers attached.
        /// The default category is used.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="messageHtml"></param>
        public static void LogHtml(ReportLevel level, string messageHtml)
        {
            LogHtml(level, DefaultCategory, messageHtml);
        }

        /// <summary>
        /// Log a data message with specified verbosity.
        /// Passes logs to all loggers attached.
        /// The actual data logging depends on each logger's features.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="category"></param>
        /// <param name="data"></param>
        public static void LogData(ReportLevel level, string category, object data)
        {
            LogData(level, category, null, data, null);
        }
        /// <summary>
        /// Log a data message with specified verbosity.
        /// Passes logs to all loggers attached.
        /// The actual data logging depends on each logger's features.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="category"></param>
        /// <param name="message"></param>
        /// <param name="data"></param>
        public static void LogData(ReportLevel level, string category, string message, object data)
        {
            LogData(level, category, message, data, null);
        }

        /// <summary>
        /// Log a data message with specified verbosity.
        /// Passes logs to all loggers attached.
        /// The actual data logging depends on each logger's features.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="category"></param>
        /// <param name="message"></param>
        /// <param name="data"></param>
        /// <param name="metaData"></param>
        public static void LogData(ReportLevel level, string category, string message, object data,
            params IReportMetadata[] metaData)
        {
            if (category == null)
                throw new ArgumentNullException("category");

            nlogger.Log(Report2LogLevel(level), () => category + ": " + (message ?? NullString));

            lock (SyncRoot)
            {
                if (!instance.running)
                    return;

                IDictionary<string, string> dict = CombineMetaData(metaData);

                foreach (IReportLogger logger in instance.loggers)
                {
                    if (!(level < instance.minimumReportLevel) || !logger.PreFilterMessages)
                    {
                        try
                        {
                            if (instance.SuppressCategoryMessage(category)) continue;

                            logger.LogData(level, category, message, data, new Dictionary<string, string>(dict));
                        }
                        catch (Exception ex)
                        {
                            Type tmp = logger.GetType();
                            nlogger.Warn(() => "Failed to log data message to logger '" + tmp + "'. " + ex);
                        }
                    }
                }

                ActivityStack.UpdateAll();
            }
        }

        /// <summary>
        /// Logs a message using ReportLevel.Debug.
        /// Convenience method for use with a specific category.
        /// </summary>
        /// <param name="category">message category</param>
        /// <param name="message">message to log</param>
        public static void Debug(string category, string message)
        {
            Log(ReportLevel.Debug, category, message);
        }

        /// <summary>
        /// Logs a message using ReportLevel.Info.
        /// Convenience method for use with a specific category.
        /// </summary>
        /// <param name="category">message category</param>
        /// <param name="message">message to log</param>
        public static void Info(string category, string message)
        {
            Log(ReportLevel.Info, category, message);
        }

        /// <summary>
        /// Logs a message using ReportLevel.Warn.
        /// Convenience method for use with a specific category.
        /// </summary>
        /// <param name="category">message category</param>
        /// <param name="message">message to log</param>
        public static void Warn(string category, string message)
        {
            Log(ReportLevel.Warn, category, message);
        }

        /// <summary>
        /// Logs a message using ReportLevel.Error.
        /// Convenience method for use with a specific category.
        /// </summary>
        /// <param name="category">message category</param>
        /// <param name="message">message to log</param>
        public static void Error(string category, string message)
        {
            Log(ReportLevel.Error, category, message);
        }

        /// <summary>
        /// Logs a message using ReportLevel.Success.
        /// Convenience method for use with a specific category.
        /// </summary>
        /// <param name="category">message category</param>
        /// <param name="message">message to log</param>
        public static void Success(string category, string message)
        {
            Log(ReportLevel.Success, category, message);
        }

        /// <summary>
        /// Log a failure message.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="message"></param>
        public static void Failure(string category, string message)
        {
            Log(ReportLevel.Failure, category, message);
        }

        /// <summary>
        /// Logs a message using ReportLevel.Debug.
        /// The default category is used.
        /// </summary>
        /// <param name="message">message to log</param>
        public static void Debug(string message)
        {
            Debug(DefaultCategory, message);
        }

        /// <summary>
        /// Logs a message using ReportLevel.Info.
        /// The default category is used.
        /// </summary>
        /// <param name="message">message to log</param>
        public static void Info(string message)
        {
            Info(DefaultCategory, message);
        }

        /// <summary>
        /// Logs a message using ReportLevel.Warn.
        /// The default category is used.
        /// </summary>
        /// <param name="message">message to log</param>
        public static void Warn(string message)
        {
            Warn(DefaultCategory, message);
        }

        /// <summary>
        /// Logs a message using ReportLevel.Error.
        /// The default category is used.
        /// </summary>
        /// <param name="message">message to log</param>
        public static void Error(string message)
        {
            Error(DefaultCategory, message);
        }

        /// <summary>
        /// Logs a message using ReportLevel.Success.
        /// The default category is used.
        /// </summary>
        /// <param name="message">message to log</param>
        public static void Success(string message)
        {
            Success(DefaultCategory, message);
        }

        /// <summary>
        /// Log a failure message.
        /// The default category is used.
        /// </summary>
        /// <param name="message">message to log</param>
        /// <example>
        /// <code>
        /// Report.Failure("this is a failure message");
        /// </code>
        /// </example>
        public static void Failure(string message)
        {
            Failure(DefaultCategory, message);
        }

        /// <summary>
        /// Capture and log a screenshot.
        /// </summary>
        public static void Screenshot()
        {
            Screenshot((Element)null);
        }

        /// <summary>
        /// Capture and log a screenshot of the given element.
        /// </summary>
        public static void Screenshot(Element target)
        {
            Screenshot(target, false);
        }

        /// <summary>
        /// Capture and log a screenshot of the given element.
        /// </summary>
        public static void Screenshot(Element target, bool highlightWithinSurroundingArea)
        {
            Screenshot(null, target, highlightWithinSurroundingArea);
        }

        /// <summary>
        /// Capture and log a screenshot of the given element including a customized message.
        /// </summary>
        public static void Screenshot(string message, Element target)
        {
            Screenshot(message, target, false);
        }

        /// <summary>
        /// Capture and log a screenshot of the given element including a customized message.
        /// </summary>
        public static void Screenshot(string message, Element target, bool highlightWithinSurroundingArea)
        {
            Screenshot(ReportLevel.Info, "Screenshot", message, target, highlightWithinSurroundingArea);
        }

        /// <summary>
        /// Capture and log a screenshot of the given element including a customized message.
        /// </summary>
        public static void Screenshot(ReportLevel level, string category, string message, Element target, bool highlightWithinSurroundingArea, params IReportMetadata[] metaData)
        {
            string msg = message;
            if (string.IsNullOrEmpty(msg))
                msg = "Capturing screenshot of " + (target == null ? "the desktop" : "element " + target) + "...";

            Ranorex.Core.Reporting.TestReport.AppendReportItem(ReportLevel.Info, category, msg, true, null, true);

            using (Bitmap bmp = highlightWithinSurroundingArea && target != null ?
                Imaging.CaptureDesktopImageWithSurroundingArea(target, null, Color.Red) :
                Imaging.CaptureDesktopImage(target))
                LogData(level, category, message, bmp, metaData);
        }

        /// <summary>
        /// Create a snapshot of element subtree and log it.
        /// </summary>
        public static void Snapshot(Element target)
        {
            Snapshot(null, target);
        }

        /// <summary>
        /// Create a snapshot of element subtree and log it.
        /// </summary>
        public static void Snapshot(string message, Element target)
        {
            Snapshot(ReportLevel.Info, "Snapshot", message, target);
        }

        /// <summary>
        /// Capture a snapshot of element subtree and log it. It can be reviewed with
        /// Ranorex ElementTable (Organizer).
        /// </summary>
        public static void Snapshot(ReportLevel level, string category, string message, Element target, params IReportMetadata[] metaData)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            string msg = message;
            if (string.IsNullOrEmpty(msg))
                msg = "Capturing snapshot of element " + target + "...";

            Ranorex.Core.Reporting.TestReport.AppendReportItem(ReportLevel.Info, category, msg, true, null, true);

            var snapshot = ElementSnapshot.Capture(target, true);
            Report.LogData(level, category, message != null ? message : "Snapshot of element " + target, snapshot, metaData);
        }

        /// <summary>
        /// Log a link to an external document (file, http, ...).
        /// </summary>
        public static void Link(string link)
        {
            Link(null, link);
        }

        /// <summary>
        /// Log a link to an external document (file, http, ...) including a
        /// customized message.
        /// </summary>
        public static void Link(string message, string link)
        {
            Link(ReportLevel.Info, "Link", message, link);
        }

        /// <summary>
        /// Log a link to an external document (file, http, ...) including a
        /// customized message.
        /// </summary>
        public static void Link(ReportLevel level, string category, string message, string link, params IReportMetadata[] metaData)
        {
            // link can be external or refer to a child item inside a report
            LogData(level, category, message, new Uri(link, UriKind.RelativeOrAbsolute), metaData);
        }

        /// <summary>
        /// Log a quite verbose system summary
        /// </summary>
        public static void SystemSummary()
        {
            var sb = new StringBuilder();

            sb.AppendLine("Host: " + Environment.MachineName);
            sb.AppendLine(RanorexEnvironment.FormatVersionName("Ranorex version: ", 4));
            sb.AppendLine("OS version: " + HostMachineInformation.GetOSVersionString());
            sb.AppendLine("OS default locale: " + System.Globalization.CultureInfo.InstalledUICulture.Name);
            sb.AppendLine(".NET Runtime version: " + Environment.Version);
            sb.AppendLine("Number of logical CPUs: " + Environment.ProcessorCount);
            sb.AppendLine("Number of displays: " + System.Windows.Forms.SystemInformation.MonitorCount);

            var vscreen = System.Windows.Forms.SystemInformation.VirtualScreen;
            sb.AppendLine("Screen dimension: " + vscreen.Width + "x" + vscreen.Height);

            // memory summary
            int memoryLoad;
            long totalPhysical, availablePhysical;
            long totalVirtual, availableVirtual;

            Win32.GetMemoryStatistics(out memoryLoad,
                out totalVirtual, out totalPhysical,
                out availableVirtual, out availablePhysical);
            totalPhysical /= 1048576;
            totalVirtual /= 1048576;
            availablePhysical /= 1048576;
            availableVirtual /= 1048576;
            sb.AppendLine("Memory: " + memoryLoad + "% load"
                + ", phy " + availablePhysical + " MiB free/" + totalPhysical + " MiB total"
                + ", virt " + availableVirtual + " MiB free/" + totalVirtual + " MiB total.");

            // info level to ensure visibility in report
            Info("System Summary", sb.ToString());
        }

        /// <summary>
        /// Displays how much memory and how many handles are currently used
        /// for the first process with the given image name
        /// </summary>
        /// <param name="imageName"></param>
        public static void ProcessSummary(string imageName)
        {
            var procs = Process.GetProcessesByName(imageName);
            if (procs.Length == 0)
                Warn("Process Summary", "No process with name '" + imageName + "' found.");
            else
                ProcessSummary(procs[0]);
        }

        /// <summary>
        /// Displays how much memory and how many handles are currently used
        /// for the process with the given id
        /// </summary>
        /// <param name="pid"></param>
        public static void ProcessSummary(int pid)
        {
            try
            {
                ProcessSummary(Process.GetProcessById(pid));
            }
            catch
            {
                Warn("Process Summary", "No process with id '" + pid + "' found.");
            }
        }

        /// <summary>
        /// Displays how much memory and how many handles are currently used
        /// for the owning process of the given element.
        /// </summary>
        /// <param name="repoItemInfo"></param>
        public static void ProcessSummary(RepoItemInfo repoItemInfo)
        {
            ProcessSummary(repoItemInfo.CreateAdapter<Unknown>(true).Element);
        }

        /// <summary>
        /// Displays how much memory and how many handles are currently used
        /// for the owning process of the given element.
        /// </summary>
        /// <param name="element"></param>
        public static void ProcessSummary(Element element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            var wndContainer = element.TopLevelAncestor;
            var hwnd = wndContainer != null ? wndContainer.GetAttributeValue("handle") : null;
            if (hwnd != null)
            {
                int pid;
                Win32.GetWindowThreadProcessId((IntPtr)hwnd, out pid);
                ProcessSummary(pid);
            }
            else
            {
                Warn("Process Summary", "Could not find process associated with element '" + element + "'.");
            }
        }

        /// <summary>
        /// Displays how much memory and how many handles are currently used
        /// for the given process.
        /// </summary>
        /// <param name="p"></param>
        public static void ProcessSummary(Process p)
        {
            var sb = new StringBuilder();

            var objects = NativeMethods.GetGuiResources(p.Handle, 0);
            var wndObjects = NativeMethods.GetGuiResources(p.Handle, 1);

            sb.AppendLine("Name: " + p.ProcessName + " (id " + p.Id + ", " + HostMachineInformation.GetProcessArchitecture(p.Id) + ")");
            sb.AppendLine("Current/Peak Working Set: " + p.WorkingSet64 / 1048576 + " MiB / " + p.PeakWorkingSet64 / 1048576 + " MiB");
            sb.AppendLine("Private Memory: " + p.PrivateMemorySize64 / 1048576 + " MiB");
            sb.AppendLine("Virtual Memory: " + p.VirtualMemorySize64 / 1048576 + " MiB");
            sb.AppendLine("Handle/GDI/USER Count: " + p.HandleCount + " / " + objects + " / " + wndObjects);

            sb.AppendLine("Thread Count: " + p.Threads.Count);
            sb.AppendLine("Total CPU Time: " + p.TotalProcessorTime.TotalSeconds.ToString("0.0") + "s");
            var uptime = (System.DateTime.Now - p.StartTime).TotalSeconds;
            sb.AppendLine("Avg. CPU Usage: " + ((100.0 * p.TotalProcessorTime.TotalSeconds) / uptime).ToString("0.0") + "%");

            // info level to ensure visibility in report
            Info("Process Summary", sb.ToString());
        }
        #endregion // "Log" functions

        #region "Internals"

        internal static void SetupInternal(ReportLevel minLevel, string xmlReportFileName, bool logToConsole, bool overrideExistingSetup)
        {
            lock (SyncRoot)
            {
                // if this is called during program setup,
                // we check whether we are supposed to overwrite an existing setup.
                if (!overrideExistingSetup && instance.setupDone)
                {
                    return;
                }

                // don't want to influence running loggers
                End();

                if (instance.consoleLogger != null)
                {
                    instance.loggers.Remove(instance.consoleLogger);
                    instance.consoleLogger = null;
                }

                if (instance.xmlLogger != null)
                {
                    instance.loggers.Remove(instance.xmlLogger);
                    instance.xmlLogger = null;
                }

                instance.minimumReportLevel = minLevel;

                if (logToConsole)
                {
                    instance.consoleLogger = new ConsoleLogger();
                    AttachLogger(instance.consoleLogger);
                }

                if (xmlReportFileName != null)
                {
                    if (overrideExistingSetup)
                    {
                        XmlLogger.LogFileName = xmlReportFileName;
                    }

                    instance.xmlLogger = new XmlLogger();
                    AttachLogger(instance.xmlLogger);
                }

                instance.setupDone = true;
                Start();
            }
        }


        internal static void DebugException(string category, string message, Exception ex)
        {
            if (ex is System.Threading.ThreadAbortException)
            {
                // Can be ignored.
                return;
            }
            SimpleReportMetadata stacktrace = new SimpleReportMetadata("stacktrace", ExceptionHelper.GetExtendedExceptionStackTrace(ex, new StackTrace(1, true)));
            Log(ReportLevel.Debug, category, message + " " + ExceptionHelper.GetExceptionFullMessage(ex), stacktrace); 
            nlogger.Info(()=>message + " " + ex);
        }

        internal static void SimpleScreenshot(Bitmap screenshot)
        {
            if (screenshot == null)
            {
                throw new ArgumentNullException("screenshot");
            }

            LogData(ReportLevel.Info, "Screenshot", null, screenshot);
        }

        #endregion // "Internals"

        #region "Helpers"

        private static void Log(ReportLevel level, string category, string message, bool escape, params IReportMetadata[] metaData)
        {
            if (category == null)
                throw new ArgumentNullException("category");

            if (message == null)
                message = NullString;

            var perfInterval = PerfInterval.Start();
            nlogger.Log(Report2LogLevel(level), () => category + ": " + message);

            lock (SyncRoot)
            {
                if (!instance.setupDone)
                {
                    Ranorex.Core.Reporting.TestReport.SetupDefault();
                }

                if (!instance.running)
                    Start();

                if (!instance.running)
                    return;

                IDictionary<string, string> dict = CombineMetaData(metaData);
                perfInterval.Stop();

                foreach (IReportLogger logger in instance.loggers)
                {
                    if (!(level < instance.minimumReportLevel) || !logger.PreFilterMessages)
                    {
                        try
                        {
                            if (instance.SuppressCategoryMessage(category)) continue;

                            logger.LogText(level, category, message, escape, new Dictionary<string, string>(dict));
                        }
                        catch (Exception ex)
                        {
                            Type tmp = logger.GetType();
                            nlogger.Warn(() => "Failed to log message to logger '" + tmp + "'. " + ex);
                        }
                    }
                }

                perfInterval.Resume();
                ActivityStack.UpdateAll();
                perfInterval.Stop();
            }

            if (perfInterval.ElapsedMs > 10)
                PerfTracing.TraceMisc(perfInterval, "report-slow", $"{level}:{category}");
        }

        private static IDictionary<string, string> CombineMetaData(IReportMetadata[] metaData)
        {
            IDictionary<string, string> dict = null;

            if (metaData != null)
            {
                foreach (IReportMetadata data in metaData)
                {
                    if (data != null)
                    {
                        if (dict == null)
                        {
                            dict = data.GetMetaInfos();
                        }
                        else
                        {
                            IDictionary<string, string> values = data.GetMetaInfos();
                            if (values != null)
                            {
                                foreach (KeyValuePair<string, string> entry in values)
                                {
                                    dict[entry.Key] = entry.Value;
                                }
                            }
                        }
                    }
                }
            }

            if (dict == null)
            {
                dict = new Dictionary<string, string>();
            }

            ActivityStack.AddCodeMetaInfo(dict);

            return dict;
        }



        private static NLog.LogLevel Report2LogLevel(ReportLevel level)
        {
            if (level < ReportLevel.Debug)
                return NLog.LogLevel.Trace;
            if (level < ReportLevel.Info)
                return NLog.LogLevel.Debug;
            if (level < ReportLevel.Warn)
                return NLog.LogLevel.Info;
            if (level < ReportLevel.Error)
                return NLog.LogLevel.Warn;
            if (level < ReportLevel.Success)
                return NLog.LogLevel.Error;
            if (level < ReportLevel.Failure)
                return NLog.LogLevel.Info;

            return NLog.LogLevel.Error;
        }

        private static void StartLogger(IReportLogger logger)
        {
            try
            {
                logger.Start();
            }
            catch (Exception ex)
            {
                nlogger.Warn(() => "Failed to startup logger '" + logger.GetType() + "'. " + ex);
            }
        }

        private static void EndLogger(IReportLogger logger)
        {
            try
            {
                logger.End();
            }
            catch (Exception ex)
            {
                nlogger.Warn(() => "Failed to stop logger '" + logger.GetType() + "'. " + ex);
            }
        }

        #endregion // "Helpers"

        #region Activity management
        /// <summary>
        /// Log end activities
        /// </summary>
        private static void Instance_EndActivity(object sender, EventArgs e)
        {
            Activity act = (Activity)sender;
            string message = null;

            ReportLevel reportLevel = (act.Status == ActivityStatus.Success) ? ReportLevel.Success : (act.Status == ActivityStatus.Failed) ? ReportLevel.Failure : ReportLevel.Info;
            Dictionary<string, string> skipMeta = new Dictionary<string, string>() { { "result", act.Status.ToString() } };
            string displayName = null;
            TestContainerActivity tca = act as TestContainerActivity;
            if (tca != null)
            {
                displayName = (tca.ContainerActivityType == TestContainerActivityType.TestCase ? "Test Case" : "Smart Folder") + " '" + tca.ContainerName + "'";
                message = displayName + " completed with status '" + tca.Status + "'.";
                skipMeta["activity"] = "testcontainer";
                skipMeta["testcontainername"] = tca.ContainerName;
            }

            TestModuleActivity tma = act as TestModuleActivity;
            if (tma != null)
            {
                displayName = "Test Module '" + tma.TestModuleName + "'";
                message = displayName + " completed with status '" + tma.Status + "'.";
                skipMeta["activity"] = "testmodule";
                skipMeta["modulename"] = tma.TestModuleName;
            }

            ITestIterableActivity ia = act as ITestIterableActivity;
            if (ia != null && ia.ExecuteType != ActivityExecType.Execute)
            {
                displayName = displayName ?? ia.FullDisplayName;
                displayName += ": " + (ia.ExecuteType == ActivityExecType.DataIteration ? "data" : "run");
                message = displayName + " iteration #'" + ia.Index + "' completed with status '" + ia.Status + "'.";
                skipMeta["activity"] = $"{ia.EntryActivityType}_{ia.ExecuteType}".ToLowerInvariant();
                skipMeta[$"{ia.EntryActivityType}{ia.ExecuteType}".ToLowerInvariant()] = ia.Index.ToString();
            }

            TestSuiteActivity tsa = act as TestSuiteActivity;
            if (tsa != null)
            {
                message = "Test Suite '" + tsa.TestSuiteName + "' completed with status '" + tsa.Status + "'.";
                skipMeta["activity"] = "testsuite";
                skipMeta["modulename"] = tsa.TestSuiteName;
            }

            skipMeta["skipactivitylog"] = string.Empty;
            if (message != null)
            {
                Report.Log(reportLevel, "Test", message, null, new SimpleReportMetadata(skipMeta));
            }
        }

        /// <summary>
        /// Log begin activities
        /// </summary>
        private static void Instance_BeginActivity(object sender, EventArgs e)
        {
            Activity act = (Activity)sender;
            string message = null;
            ReportLevel reportLevel = ReportLevel.Info;
            Dictionary<string, string> skipMeta = new Dictionary<string, string>();

            string displayName = null;
            TestContainerActivity tca = act as TestContainerActivity;
            if (tca != null)
            {
                displayName = (tca.ContainerActivityType == TestContainerActivityType.TestCase ? "Test Case" : "Smart Folder") + " '" + tca.ContainerName + "'";
                message = displayName + " started.";
                skipMeta["activity"] = "testcontainer";
                skipMeta["testcontainername"] = tca.ContainerName;
            }

            TestModuleActivity tma = act as TestModuleActivity;
            if (tma != null)
            {
                displayName = "Test Module '" + tma.TestModuleName + "'";
                message = displayName + " started.";
                skipMeta["activity"] = "testmodule";
                skipMeta["modulename"] = tma.TestModuleName;
            }

            ITestIterableActivity ia = act as ITestIterableActivity;
            if (ia != null && ia.ExecuteType != ActivityExecType.Execute)
            {
                displayName = displayName ?? ia.FullDisplayName;
                displayName += ": " + (ia.ExecuteType == ActivityExecType.DataIteration ? "data" : "run");
                message = displayName + " iteration #'" + ia.Index + "' started.";
                skipMeta["activity"] = $"{ia.EntryActivityType}_{ia.ExecuteType}".ToLowerInvariant();
                skipMeta[$"{ia.EntryActivityType}{ia.ExecuteType}".ToLowerInvariant()] = ia.Index.ToString();
            }

            TestSuiteActivity tsa = act as TestSuiteActivity;
            if (tsa != null)
            {
                message = "Test Suite '" + tsa.TestSuiteName + "' started.";
                skipMeta["activity"] = "testsuite";
                skipMeta["modulename"] = tsa.TestSuiteName;
            }

            skipMeta["skipactivitylog"] = string.Empty;
            if (message != null)
            {
                Report.Log(reportLevel, "Test", message, null, new SimpleReportMetadata(skipMeta));
            }

        }
        #endregion

        private Report()
        {
            Ranorex.Core.Reporting.ActivityStack.Instance.BeginActivity += Instance_BeginActivity;
            Ranorex.Core.Reporting.ActivityStack.Instance.EndActivity += Instance_EndActivity;
        }

        ~Report()
        {
            End();
        }

        internal static List<string> FilterActions
        {
            get
            {
                return instance.selectedActions;
            }
            set
            {
                instance.selectedActions = value;
            }
        }

        private bool SuppressCategoryMessage(string category)
        {
            if (!allActions.Contains(category)) return false;
            if (selectedActions.Count == 0 || selectedActions.Contains(category)) return false;

            return true;
        }

        private List<string> selectedActions = new List<string>();
        private List<string> allActions = new List<string>{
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

    }
}
