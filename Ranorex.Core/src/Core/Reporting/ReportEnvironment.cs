/*
 * Derives every file and folder path of one report from a view file name and a report directory,
 * and works out which files that report depends on. The static Create methods resolve and check
 * the directories, then the private constructor splits the view name into ReportName and
 * ReportExtension. The data, view, zip, reference-file and hashed media folder paths are rebuilt
 * from those two values on every property read. SaveExternals puts the view and its support files
 * into the report directory and, for a custom template, records them in a .ref file.
 * GetDependentFilesWithQualifiers later lists the report's files from the zip, from the data
 * file's or view's XML references, from that .ref file or from the embedded defaults, checking the
 * disk at each call.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ranorex.Core.Testing;
using Ranorex.Libs.Domain;


namespace Ranorex.Core.Reporting
{
    using Path = System.IO.Path;
    /// <summary>
    /// Given a view "MyTest.V" in directory R, with D as the data extension, the derived paths are
    /// R\MyTest.V for the view, R\MyTest.V.D for the data and R\MyTest.ref for the reference file.
    /// </summary>
    public class ReportEnvironment
    {
        /// <summary>
        /// These are the four default template files that SaveExternals writes from embedded
        /// resources when no custom directory is set; GetDependentFilesWithQualifiers lists the
        /// same names as Shared.
        /// </summary>
        internal static readonly string DefaultTransformationFilename = "RanorexReport.xsl";
        internal static readonly string DefaultIconFilename = "RanorexReport.png";
        internal static readonly string DefaultCssFilename = "RanorexReport.css";
        internal static readonly string DefaultTemplateFilename = "View.rxlog";

        /// <summary>
        /// Tags each dependent file. The default template files and, for legacy reports, the
        /// transformation and icon file are Shared; every other file is Default.
        /// </summary>
        public enum ReportFileQualifier
        {
            Default,
            Shared
        }

        /// <summary>
        /// Only reached through Create, which has already checked that both directories exist.
        /// </summary>
        private ReportEnvironment(string reportViewName, string reportFileDirectory, string customFilesDirectory)
        {
            ReportName = Path.GetFileNameWithoutExtension(reportViewName);
            // getExtension drops the leading dot and falls back to the standard view extension
            // when the name has none, so "MyTest" and "MyTest.V" give the same environment.
            ReportExtension = getExtension(reportViewName);
            ReportFileDirectory = reportFileDirectory;
            CustomFilesDirectory = customFilesDirectory;
            // The default zip name is ReportName plus the zipped extension. Internal callers may
            // swap this delegate, which changes ReportZipFilePath but not
            // GetFullDefaultReportZipPath.
            GetZipReportFileName = getDefaultZipReportFileName;
            // The comparison ignores case, so a view name ending in the zipped extension in any
            // casing makes GetDependentFilesWithQualifiers return only the zip file.
            if (FileExtensions.ZippedReportExtension.Equals(ReportExtension, System.StringComparison.OrdinalIgnoreCase))
            {
                IsZippedReport = true;
            }
            if (!string.IsNullOrEmpty(customFilesDirectory))
            {
                // Throws FileNotFoundException when the top level of the custom directory holds no
                // file with the view extension, so an environment with a custom directory is only
                // built when a template view is present.
                ValidateCustomReportDirectory();
            }
        }

        public string ReportName { get; private set; }
        public string ReportFileDirectory { get; private set; }

        /// <summary>
        /// The optionally specified directory for custom files (like a template).
        /// </summary>
        public string CustomFilesDirectory { get; private set; }

        public string ReportDataFileName {
            get {
                return Path.GetFileName(getReportDataPath());
            }
        }
        public string ReportDataFilePath {
            get {
                return getReportDataPath();
            }
        }

        public string ReportZipFilePath {
            get {
                return getReportZipPath();
            }
        }

        public string ReportViewFileName {
            get {
                return Path.GetFileName(getReportViewPath());
            }
        }
        public string ReportViewFilePath {
            get {
                return getReportViewPath();
            }
        }

        /// <summary>
        /// Checks the disk on every read for ReportName.ref in the report directory, which
        /// SaveExternals writes only for custom templates.
        /// </summary>
        public bool HasReferenceFile {
            get {
                return ReferenceFileExists();
            }
        }

        [System.Obsolete("UseScreenshotFolder will always return true and will be removed in a future version.")]
        public bool UseScreenshotFolder
        {
            get
            {
                return true;
            }
        }

        public string ReportScreenshotFolderName {
            get {
                return getScreenshotFolder();
            }
        }

        /// <summary>
        /// Appends a backslash to the hashed images folder name, giving a relative prefix such as
        /// images_MyTest_&lt;hex&gt;\ for file names inside the report.
        /// </summary>
        public string ReportScreenshotRelativPath {
            get {
                return ReportScreenshotFolderName + @"\";
            }
        }

        /// <summary>
        /// The folder is not created here; CreateScreenshotFolder makes the directory when needed.
        /// </summary>
        public string ReportScreenshotFolderPath {
            get {
                return Path.Combine(ReportFileDirectory, ReportScreenshotFolderName);
            }
        }

        /// <summary>
        /// Uses the same naming scheme as the screenshot folder, with a "videos" prefix; no method
        /// here creates this directory.
        /// </summary>
        public string ReportVideoFolderName {
            get {
                return GetVideoFolder();
            }
        }

        public string ReportVideoFolderPath {
            get {
                return Path.Combine(ReportFileDirectory, ReportVideoFolderName);
            }
        }

        [System.Obsolete("UseSnapshotFolder will always return true and will be removed in a future version.")]
        public bool UseSnapshotFolder
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Set only by the constructor, from the view extension.
        /// </summary>
        public bool IsZippedReport { get; private set; }

        /// <summary>
        /// Checks whether a file is a report data file or not. If the file is no data file,
        /// it might be a view file.
        /// </summary>
        /// <param name="filename">The (full) name of the file.</param>
        /// <returns><c>true</c>, if the file is a data file, otherwise <c>false</c>.</returns>
        public static bool IsReportDataFile(string filename)
        {
            if (filename == null)
                throw new System.ArgumentNullException("filename");

            // Only the suffix counts, in any casing: "a.V.D" and "a.D" both qualify, but a name
            // that merely contains the extension elsewhere does not.
            return filename.EndsWith("." + FileExtensions.ReportDataExtension, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Same path as ReportDataFilePath; no separate temporary file name is derived.
        /// </summary>
        internal string ReportDataTmpFilePath {
            get {
                return getReportDataPath();
            }
        }

        internal string ReportSnapshotRelativPath {
            get {
                return ReportSnapshotFolderName + @"\";
            }
        }

        internal string ReportSnapshotFolderPath {
            get {
                return Path.Combine(ReportFileDirectory, ReportSnapshotFolderName);
            }
        }

        internal string ReportExtension { get; private set; }

        /// <summary>
        /// Get or set a delegate to provide the file name of the zipped report.
        /// </summary>
        internal System.Func<string> GetZipReportFileName;

        /// <summary>
        /// A hashed folder with a "snapshots" prefix, used by the snapshot path properties and by
        /// CreateSnapshotFolder.
        /// </summary>
        private string ReportSnapshotFolderName {
            get {
                return getSnapshotFolder();
            }
        }

        /// <summary>
        /// Create a report environment instance from the supplied view file name.
        /// </summary>
        /// <param name="reportViewName">The name of the report view file.</param>
        /// <param name="reportFileDirectory">The directory where the log file should
        /// be stored (e.g. <c>Path.GetDirectoryName(TestReport.LogFile)</c>).</param>
        /// <param name="customFilesDirectory">An optional custom file directory (containing a
        /// report view, template etc.).</param>
        public static ReportEnvironment Create(string reportViewName, string reportFileDirectory, string customFilesDirectory)
        {
            // Directory.Exists returns false for null or empty input, so a missing report
            // directory argument also ends in DirectoryNotFoundException.
            if (!System.IO.Directory.Exists(reportFileDirectory))
                throw new DirectoryNotFoundException(string.Format("The report directory '{0}' does not exist.", reportFileDirectory));

            if (!string.IsNullOrEmpty(customFilesDirectory))
            {
                // try to resolve the relative custom files directory to the working directory
                if (Ranorex.Libs.FileSystem.IsRelativePath(customFilesDirectory))
                    customFilesDirectory = Path.Combine(TestSuite.WorkingDirectory, customFilesDirectory);

                if (!System.IO.Directory.Exists(customFilesDirectory))
                    throw new DirectoryNotFoundException(string.Format("The custom report template directory '{0}' does not exist.", customFilesDirectory));
            }

            return new ReportEnvironment(reportViewName, reportFileDirectory, customFilesDirectory);
        }

        /// <summary>
        /// Create a report environment instance from the supplied view file path.
        /// </summary>
        /// <param name="viewFilePath">The full path name of the report view file.</param>
        /// <param name="customFilesDirectory">An optional custom file directory (containing a
        /// report view, template etc.).</param>
        public static ReportEnvironment CreateFromViewFilename(string viewFilePath, string customFilesDirectory)
        {
            // Extract view file and folder
            string viewFileName = Path.GetFileName(viewFilePath);
            // GetDirectoryName returns an empty string for a bare file name. Such a name is placed
            // in the test suite working directory or, if that is unset, in the process's current
            // directory.
            string rootFolder = Path.GetDirectoryName(viewFilePath);
            if (rootFolder == string.Empty)
            {
                if (!string.IsNullOrEmpty(TestSuite.WorkingDirectory))
                {
                    rootFolder = TestSuite.WorkingDirectory;
                }
                else
                {
                    rootFolder = System.IO.Directory.GetCurrentDirectory();
                }
            }

            return Create(viewFileName, rootFolder, customFilesDirectory);
        }

        /// <summary>
        /// Create a report environment instance from the supplied data file path.
        /// </summary>
        /// <param name="dataFilePath">The full path name of the .rxlog file.</param>
        /// <param name="customFilesDirectory">An optional custom file directory (containing a
        /// report view, template etc.).</param>
        public static ReportEnvironment CreateFromDataFilename(string dataFilePath, string customFilesDirectory)
        {
            if (!IsReportDataFile(dataFilePath))
                throw new System.ArgumentException(string.Format("{0} has no report data file extension.", dataFilePath));

            // Cuts at the last occurrence of the dot plus data extension, which IsReportDataFile
            // has guaranteed is the suffix. "C:\r\MyTest.V.D" becomes "C:\r\MyTest.V" and yields
            // the same environment as that view file.
            string viewPath = dataFilePath.Substring(0, dataFilePath.LastIndexOf("." + FileExtensions.ReportDataExtension, System.StringComparison.OrdinalIgnoreCase));

            return CreateFromViewFilename(viewPath, customFilesDirectory);
        }

        public bool IsLegacyReport()
        {
            try
            {
                // Parses the view file's XML references; a missing or unreadable view throws, and
                // the catch below turns that into false.
                var refFiles = GetDependentReferencedFiles(ReportViewFilePath);
                var defaultReportXslPath = Path.Combine(ReportFileDirectory, "RanorexReport.xsl");
                // This is an exact string match against the path built here, so a reference
                // resolved with different casing or separators does not count as legacy.
                if (refFiles.Contains(defaultReportXslPath))
                {
                    return true;
                }
            }
            catch
            {
                // Catch all exceptions. This is purely informational and not critical for report.
            }

            return false;
        }

        public void SaveExternals()
        {
            // Without a custom directory, the four embedded resources overwrite any existing files
            // of the same names, and no .ref file is written.
            if (string.IsNullOrEmpty(CustomFilesDirectory))
            {
                // if no custom file directory is set then use the default view, css, image and xsl for the report
                File.WriteAllBytes(Path.Combine(ReportFileDirectory, DefaultTransformationFilename), CoreResources.RanorexReportXsl);
                File.WriteAllBytes(ReportViewFilePath, CoreResources.RanorexReportView);
                File.WriteAllBytes(Path.Combine(ReportFileDirectory, DefaultIconFilename), CoreResources.RanorexReportPng);
                File.WriteAllBytes(Path.Combine(ReportFileDirectory, DefaultCssFilename), CoreResources.RanorexReportCss);

                return;
            }

            // copy view, image and xml files from the custom directory except the data file
            var allFiles = Directory.GetFiles(CustomFilesDirectory);
            var targetDir = ReportFileDirectory;
            bool viewFileFound = false;

            foreach (var sourceFile in allFiles)
            {
                var extension = Path.GetExtension(sourceFile);

                if (extension.Equals("." + FileExtensions.ReportExtension, System.StringComparison.OrdinalIgnoreCase))
                {
                    // Every file with the view extension is copied onto the one view path, so with
                    // several such files the one enumerated last wins. Copy errors are swallowed
                    // by TryCopy, but the view still counts as found.
                    TryCopy(sourceFile, ReportViewFilePath);
                    viewFileFound = true;
                }
                //don't copy or simulate our own data file
                else if (!extension.Equals("." + FileExtensions.ReportDataExtension, System.StringComparison.OrdinalIgnoreCase))
                {
                    var fileName = Path.GetFileName(sourceFile);
                    var targetFile = targetDir + "\\" + fileName;//don't use Path.Combine
                    TryCopy(sourceFile, targetFile);
                }
            }

            // Thrown only after the other copies, so support files may already be in the report
            // directory.
            if (!viewFileFound)
                throw new FileNotFoundException("Report template does not contain a *.rxlog view file.");

            // Records the report-directory targets of the custom files. An environment later
            // created for the same report without a custom directory can then list them through
            // the .ref file.
            WriteReferenceFile(targetDir);
        }

        public List<string> GetDependentFiles()
        {
            // Keeps only the paths and drops the qualifiers.
            return new List<string>(GetDependentFilesWithQualifiers().Keys);
        }

        public Dictionary<string, ReportFileQualifier> GetDependentFilesWithQualifiers()
        {
            var fileList = new Dictionary<string, ReportFileQualifier>();
            // For a zipped report this method returns only the zip path.
            if (IsZippedReport)
            {
                fileList.Add(ReportZipFilePath, ReportFileQualifier.Default);
                return fileList;
            }

            fileList.Add(ReportViewFilePath, ReportFileQualifier.Default);

            // When a data file exists, the view, the data file and every file it references are
            // listed, with SafeAdd skipping duplicates. The method then falls through to add the
            // template files below.
            if (File.Exists((ReportDataFilePath)))
            {
                //add current data file
                fileList.Add(ReportDataFilePath, ReportFileQualifier.Default);
                foreach (var refFile in GetDependentReferencedFiles(ReportDataFilePath))
                {
                    SafeAdd(fileList, refFile, ReportFileQualifier.Default);
                }
            }
            // Some field-test users actually handedit their report data file. Instead of their
            // obviously modified report data file, we render the legacy report that was used before
            // the report was migrated. This is just business as usual for legacy reports (as they
            // don't have data files).
            else if (IsLegacyReport())
            {
                // simulate the dependent files for legacy report file
                /* Legend for legacy reports:
                 * ReportFileDirectory (aka report folder)
                 * |--logfolder1.rxlog
                 * |--logfolder2.rxlog
                 * \--Images: all *.png files
                 */
                foreach (var refFile in GetDependentReferencedFiles(ReportViewFilePath))
                {
                    // The transformation and icon file, matched by name without regard to case,
                    // are Shared; other references, including per-run images, are Default. This
                    // branch returns early and skips the template files below.
                    if (Path.GetFileName(refFile).ToLowerInvariant() == "ranorexreport.xsl" || Path.GetFileName(refFile).ToLowerInvariant() == "ranorexreport.png")
                    {
                        fileList.Add(refFile, ReportFileQualifier.Shared);
                    }
                    else
                    {
                        fileList.Add(refFile, ReportFileQualifier.Default);
                    }
                }

                return fileList;
            }

            // Reached when a data file exists, or when the report is neither data-backed nor
            // legacy.
            if (string.IsNullOrEmpty(CustomFilesDirectory))
            {
                // check for saved reference file, else use standard XSL, PNG, CSS
                if (HasReferenceFile)
                {
                    // copy all the dependent files from the reference file
                    foreach (var sourceFile in GetDependenciesFromReferenceFile())
                    {
                        // Entries come from the .ref file as written there, as full
                        // report-directory paths produced by GetDependentCustomFiles.
                        fileList.Add(sourceFile, ReportFileQualifier.Default);
                    }
                }
                else
                {
                    // With no .ref file and no custom directory, the embedded defaults are listed
                    // under the names SaveExternals writes them to.
                    fileList.Add(Path.Combine(ReportFileDirectory, DefaultTransformationFilename), ReportFileQualifier.Shared);
                    fileList.Add(Path.Combine(ReportFileDirectory, DefaultIconFilename), ReportFileQualifier.Shared);
                    fileList.Add(Path.Combine(ReportFileDirectory, DefaultCssFilename), ReportFileQualifier.Shared);
                }
            }
            else
            {
                // Lists where the custom files would be copied in the report directory, not their
                // source paths, and does not check that the copies exist.
                foreach (var targetFile in GetDependentCustomFiles())
                {
                    fileList.Add(targetFile, ReportFileQualifier.Default);
                }
            }

            return fileList;
        }

        /// <summary>
        /// Ignores GetZipReportFileName and always uses ReportName plus the zipped extension.
        /// </summary>
        internal string GetFullDefaultReportZipPath()
        {
            return Path.Combine(ReportFileDirectory, getDefaultZipReportFileName());
        }

        /// <summary>
        /// Creates the hashed images folder under the report directory only when it is absent, so
        /// repeated calls do nothing further.
        /// </summary>
        internal void CreateScreenshotFolder() {
            if (!System.IO.Directory.Exists(ReportScreenshotFolderPath)) {
                System.IO.Directory.CreateDirectory(ReportScreenshotFolderPath);
            }
        }

        internal void CreateSnapshotFolder() {
            if (!System.IO.Directory.Exists(ReportSnapshotFolderPath)) {
                System.IO.Directory.CreateDirectory(ReportSnapshotFolderPath);
            }
        }

        /// <summary>
        /// For example, ReportName "SmokeTestSuite" gives "videos_SmokeTes_" followed by the
        /// lowercase hex of its stable hash.
        /// </summary>
        internal string GetVideoFolder()
        {
            return CreateNameWithHash("videos");
        }

        private static string getExtension(string reportViewName)
        {
            string reportExtension = Path.GetExtension(reportViewName);
            // Path.GetExtension yields ".V" or an empty string, so only the dot needs stripping
            // here.
            if (reportExtension.StartsWith("."))
                reportExtension = reportExtension.Substring(1);
            if (reportExtension == string.Empty)
                return FileExtensions.ReportExtension;
            return reportExtension;
        }

        /// <summary>
        /// Keeps the first qualifier stored for a key, where Dictionary.Add would throw on a
        /// duplicate.
        /// </summary>
        private static void SafeAdd(Dictionary<string, ReportFileQualifier> list, string key, ReportFileQualifier qal)
        {
            if (!list.ContainsKey(key))
                list.Add(key, qal);
        }

        /// <summary>
        /// Tracing base "C:\r\a.xml" and "C:\r\img\x.png": the directories differ, then the walk
        /// finds C:\r as the parent of img and returns true. Any exception from malformed paths
        /// gives false.
        /// </summary>
        private static bool IsInSameOrSubDirectory(string baseFileName, string fileNameToCheck)
        {
            try
            {
                var baseDirinfo = new DirectoryInfo(Path.GetDirectoryName(baseFileName));
                var currentDir = new DirectoryInfo(Path.GetDirectoryName(fileNameToCheck));

                // This first check is case-sensitive; the parent walk below ignores case.
                if (baseDirinfo.FullName == currentDir.FullName)
                {
                    return true;
                }

                var isSubDir = false;
                while (currentDir.Parent != null)
                {
                    if (currentDir.Parent.FullName.Equals(baseDirinfo.FullName, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        isSubDir = true;
                        break;
                    }
                    currentDir = currentDir.Parent;
                }

                return isSubDir;
            }
            catch
            {
                return false;
            }
        }

        private static void AddIfFileInSubdirectory(string baseFileName, string fileName, List<string> filenames)
        {
            System.Uri relative;
            // Strings that parse as absolute URIs, such as web links, are never added. Of the
            // rest, relative paths are always kept, and rooted paths only when they lie inside the
            // base file's directory tree.
            var result = System.Uri.TryCreate(fileName, System.UriKind.RelativeOrAbsolute, out relative);
            if (!result || !relative.IsAbsoluteUri)
            {
                if (!Path.IsPathRooted(fileName) || IsInSameOrSubDirectory(baseFileName, fileName))
                {
                    filenames.Add(fileName);
                }
            }
        }

        /// <summary>
        /// Overwrites the target and reports failure through its result instead of throwing;
        /// SaveExternals ignores that result.
        /// </summary>
        private static bool TryCopy(string source, string target)
        {
            try
            {
                File.Copy(source, target, true);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        private string getReportDataPath()
        {
            // For example, "MyTest" with view extension V gives R\MyTest.V.D, so data file names
            // keep the view extension.
            return Path.Combine(ReportFileDirectory, ReportName + "." + ReportExtension + "." + FileExtensions.ReportDataExtension);
        }

        private string getReportViewPath()
        {
            return Path.Combine(ReportFileDirectory, ReportName + "." + ReportExtension);
        }

        private string getReportZipPath()
        {
            // The delegate supplies only a file name, which is always placed in the report
            // directory.
            return Path.Combine(ReportFileDirectory, GetZipReportFileName());
        }

        private string getDefaultZipReportFileName()
        {
            return ReportName + '.' + FileExtensions.ZippedReportExtension;
        }

        /// <summary>
        /// Every top-level custom file except views, data-extension files included, is mapped to
        /// the same name in the report directory; for example C:\tpl\style.css maps to R\style.css.
        /// </summary>
        private List<string> GetDependentCustomFiles()
        {
            var allFiles = Directory.GetFiles(CustomFilesDirectory);
            var targetFiles = new List<string>();

            foreach (var sourceFile in allFiles)
            {
                if (!Path.GetExtension(sourceFile).Equals("." + FileExtensions.ReportExtension, System.StringComparison.OrdinalIgnoreCase))
                {
                    var fileName = Path.GetFileName(sourceFile);
                    var targetFile = Path.Combine(ReportFileDirectory, fileName);
                    targetFiles.Add(targetFile);
                }
            }

            return targetFiles;
        }

        private List<string> GetDependentReferencedFiles(string filePath)
        {
            var internalRelativeFiles = new List<string>();
            // Opening the file sits outside the try, so a missing file throws to the caller; only
            // errors while reading are swallowed.
            using (var reader = Ranorex.Libs.Xml.RxXmlTextReader.FromFile(filePath))
            {
                reader.WhitespaceHandling = WhitespaceHandling.Significant;

                try
                {
                    // read text reader until end of document
                    while (reader.Read())
                    {
                        // lookup handled xml element nodes
                        if (reader.NodeType == XmlNodeType.ProcessingInstruction && reader.Value.Contains("href=") && reader.Value.Contains(".xsl"))
                        {
                            // The offset skips the five characters of href= plus the opening
                            // quote. For the value type="text/xsl" href="style.xsl", start is 22
                            // and the first ".xsl" ends at 31, giving style.xsl; "text/xsl" has no
                            // dot before xsl, so it is not matched.
                            var start = reader.Value.IndexOf("href=", 0, System.StringComparison.Ordinal) + 6;
                            var end = reader.Value.IndexOf(".xsl") + 4;
                            var referencedFile = reader.Value.Substring(start, end - start);
                            AddIfFileInSubdirectory(filePath, referencedFile, internalRelativeFiles);
                        }
                        else
                        {
                            // fetch "href" or "src" from allowed nodes
                            string attribute = null;
                            // Every other node is checked for all five attributes; errimg and
                            // errthumb are the screenshot attributes that report items write.
                            if ((attribute = reader.GetAttribute("href")) != null)
                            {
                                AddIfFileInSubdirectory(filePath, attribute, internalRelativeFiles);
                            }
                            // image or link files
                            if ((attribute = reader.GetAttribute("src")) != null)
                            {
                                AddIfFileInSubdirectory(filePath, attribute, internalRelativeFiles);
                            }
                            // thumbnail picture
                            if ((attribute = reader.GetAttribute("errimg")) != null)
                            {
                                AddIfFileInSubdirectory(filePath, attribute, internalRelativeFiles);
                            }

                            if ((attribute = reader.GetAttribute("errthumb")) != null)
                            {
                                AddIfFileInSubdirectory(filePath, attribute, internalRelativeFiles);
                            }
                            // embed video file
                            if ((attribute = reader.GetAttribute("videofile")) != null)
                            {
                                AddIfFileInSubdirectory(filePath, attribute, internalRelativeFiles);
                            }
                        }
                    }
                }
                catch
                {
                    // don't care
                }
            }

            // A parse error stops the scan but keeps every reference found before it.
            var finalFileList = new List<string>();
            foreach (var d in internalRelativeFiles)
            {
                if (!string.IsNullOrEmpty(d))
                {
                    // Relative references are resolved against the report directory, not against
                    // the scanned file's own folder.
                    if (Path.IsPathRooted(d))
                    {
                        finalFileList.Add(d);
                    }
                    else
                    {
                        finalFileList.Add(Path.Combine(ReportFileDirectory, d));
                    }
                }
            }

            return finalFileList;
        }

        private void WriteReferenceFile(string destDir)
        {
            // Overwrites ReportName.ref with the target paths joined by semicolons, the format
            // that GetDependenciesFromReferenceFile splits again.
            using (var writer = new System.IO.StreamWriter(Path.Combine(destDir, ReportName + ".ref")))
            {
                var targetFiles = GetDependentCustomFiles();
                writer.Write(string.Join(";", targetFiles.ToArray()));
            }
        }

        private IEnumerable<string> GetDependenciesFromReferenceFile()
        {
            using (var reader = new StreamReader(Path.Combine(ReportFileDirectory, ReportName + ".ref")))
            {
                // Empty entries, such as those from an empty file, are dropped, so an empty .ref
                // gives no dependencies.
                return new List<string>(reader.ReadToEnd().Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries));
            }
        }

        private bool ReferenceFileExists()
        {
            return File.Exists(Path.Combine(ReportFileDirectory, ReportName + ".ref"));
        }

        private string getScreenshotFolder() {
            return CreateNameWithHash("images");
        }

        private string CreateNameWithHash(string pre)
        {
            // Names shorter than eight characters are used whole. The stable hash maps a report
            // name to the same folder on every run, and it separates reports that share their
            // first eight characters unless their hashes collide.
            string subName = ReportName.Substring(0, System.Math.Min(ReportName.Length, 8));
            return $"{pre}_{subName}_{ReportNameHashing.GetStableStringHash(ReportName).ToString("x")}";
        }

        private string getSnapshotFolder() {
            return CreateNameWithHash("snapshots");
        }

        private void ValidateCustomReportDirectory()
        {
            // Scans the top level only, and matches the extension without regard to case.
            var allFiles = Directory.GetFiles(CustomFilesDirectory);
            bool viewFileFound = false;

            foreach (var sourceFile in allFiles)
            {
                if (Path.GetExtension(sourceFile).Equals("." + FileExtensions.ReportExtension, System.StringComparison.OrdinalIgnoreCase))
                {
                    viewFileFound = true;
                }
            }

            if (!viewFileFound)
                throw new FileNotFoundException("Report template does not contain a *.rxlog view file.");
        }
    }
}
