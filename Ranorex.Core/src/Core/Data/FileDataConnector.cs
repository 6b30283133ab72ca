namespace Ranorex.Core.Data {
    using System;
    using System.IO;
    using System.Windows.Forms;
    using Ranorex.Core.FileUtil;
    using Ranorex.Core.Testing;
    using Ranorex.Libs.Xml;

    /// <summary>
    /// Base class for file based data sources.
    /// </summary>
    public abstract class FileDataConnector : DataConnector, IFileDataConnector {
        private string fileName;

        /// <summary>
        /// Specifies wether or not the target file should be included in test suite archive
        /// </summary>
        /// <remarks>File with an unknown state will be treated as an included file</remarks>
        public abstract CheckState IncludeFile {
            get;
            set;
        }

        /// <summary>
        /// The constructor initializes all variables to the appropriate values.
        /// </summary>
        public FileDataConnector(string name, bool readOnly)
            : base(name, readOnly) {
        }

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        /// <param name="xmlNode">XML node that can be used for <c>Get</c> operations.</param>
        public FileDataConnector(XmlNode xmlNode)
            : base(xmlNode) {
        }

        /// <summary>
        /// The file name.
        /// </summary>
        public string FileName {
            get {
                return fileName;
            }
            set {
                if (value != fileName) {
                    var watcherService = FileChangeWatcherService.Instance;
                    var oldFilename = fileName != null ? ResolvedFileName : string.Empty;
                    var newFilename = value != null ? ResolveFilename(value, false) : string.Empty;

                    if (!String.IsNullOrEmpty(oldFilename)) {
                        IFileChangeWatcher oldWatcher = watcherService.GetActiveFileWatcher(oldFilename);
                        if (oldWatcher != null) {
                            watcherService.RemoveFileWatcher(oldWatcher);
                            if (!string.IsNullOrEmpty(newFilename) && System.IO.File.Exists(newFilename)) {
                                watcherService.GetOrCreateActiveFileWatcher(newFilename);
                            }
                        }
                    }

                    OnFileNameChanged(oldFilename);
                }
                fileName = value;
            }
        }

        /// <summary>
        /// The <see cref="FileName" /> resolved relative to the current test suites working directory.
        /// </summary>
        public string ResolvedFileName {
            get {
                return ResolveFilename(FileName, false);
            }
        }

        /// <summary>
        /// Resolves a file name relative to the current active workspace if the file does not exist / is relative
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>full path, resolved relative to the workspace</returns>
        public static string ResolveFilename(string fileName) {
            return ResolveFilename(fileName, true);
        }

        /// <summary>
        /// Resolves a file name relative to the current active workspace
        /// and, if <paramref name="useNameFallback" /> is <c>true</c>, the test suite working directory
        /// if the file does not exist / is relative
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="useNameFallback">Whether to use the last file name component as fallback</param>
        /// <returns>full path, resolved relative to the workspace</returns>
        public static string ResolveFilename(string fileName, bool useNameFallback) {
            if (System.IO.File.Exists(fileName) && Path.IsPathRooted(fileName)) {
                return fileName;
            } else if (TestSuite.WorkingDirectory != null) {
                string resolved = fileName;
                if (useNameFallback && Path.IsPathRooted(fileName)) {
                    resolved = Path.GetFileName(fileName);
                }
                resolved = Path.Combine(TestSuite.WorkingDirectory, resolved);
                if (System.IO.File.Exists(resolved)) {
                    return resolved;
                }
            } else if (useNameFallback) {
                string resolved = Path.GetFileName(fileName);
                if (System.IO.File.Exists(resolved)) {
                    return resolved;
                }
            }
            return fileName;
        }

        internal void EnsureFileWatcherExists() {
            if (string.IsNullOrEmpty(this.fileName) || !File.Exists(this.fileName)) return;
            FileChangeWatcherService.Instance.GetOrCreateActiveFileWatcher(this.FileName);
        }

        /// <summary>
        /// Loads data from the file.
        /// </summary>
        /// 
        /// <param name="columns">Columns to load.</param>
        /// <param name="rows">Rows to load.</param>
        protected override void LoadDataImpl(out ColumnCollection columns, out RowCollection rows) {
            EnsureFileWatcherExists();

            columns = new ColumnCollection();
            rows = new RowCollection(columns);
        }

        /// <summary>
        /// Called when the file name has changed.
        /// </summary>
        /// <param name="oldFileName">The resolved previous file name.</param>
        protected virtual void OnFileNameChanged(string oldFileName) {
        }

    }
}
