/*
 * Adds to the instrumented APK every entry that exists in the source APK but is missing from it,
 * except signature files under META-INF. CopyRessources finds the instrumented APK through the
 * path service's "instrument" result path and does nothing when either archive is absent.
 * FindRessources compares the entry names of both archives. Only when something is missing is the
 * source unpacked into a temporary folder, from which CopyCustomRessources adds each file
 * uncompressed; a file that fails is logged and skipped.
 */
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using NLog;
using Ranorex.Plugin.Mobile.Tools.Android;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
    internal sealed class CustomRessourcesManager
    {
        /// <summary>
        /// An entry is excluded only when it both lies under this folder and has one of the
        /// extensions below, compared in lower case.
        /// </summary>
        private static readonly string ignoreFolder = "META-INF";

        private static readonly List<string> ignoreExt = new List<string>() { ".rsa", ".sf", ".mf"};

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly IPathService pathService;
        private readonly string sourceApk;

        public CustomRessourcesManager(string sourcePath, IPathService pathService)
        {
            this.pathService = pathService;
            this.sourceApk = sourcePath;
        }
        public void CopyRessources()
        {
            string destApk = pathService.GetOperationResultPath(RemotePlatform.Android, sourceApk, "instrument");
            if (!File.Exists(sourceApk) || !File.Exists(destApk))
            {
                return;
            }
            var fileNames = FindRessources(sourceApk, destApk);
            // Extraction is skipped entirely when nothing is missing.
            if (fileNames.Count > 0)
            {
                // The folder sits next to the source APK and is not removed here.
                string tempPath = GetTempPath(sourceApk);
                ExtractSourceApk(sourceApk, tempPath);

                CopyCustomRessources(fileNames, sourceApk, destApk, tempPath);
            }

        }

        /// <summary>
        /// Each entry is added in its own BeginUpdate/CommitUpdate, so a failing file does not undo
        /// those already committed. The entry name keeps forward slashes, while the file on disk is
        /// located by turning them into backslashes. Entries are stored without compression.
        /// </summary>
        private static void CopyCustomRessources(List<string> fileNames, string sourceApk, string destApk, string tempPath)
        {
            using (var zfSourceApk = new ZipFile(sourceApk))
            using (var zfDestApk = new ZipFile(destApk))
            {

                foreach (var fileName in fileNames)
                {
                    try
                    {
                        using (var fileStreamDataSource = new FileStreamDataSource(Path.Combine(tempPath, (fileName.Replace('/', '\\')))))
                        {
                            zfDestApk.BeginUpdate();
                            zfDestApk.Add(fileStreamDataSource, fileName, CompressionMethod.Stored);
                            zfDestApk.CommitUpdate();
                        }
                    }
                    catch (System.Exception e)
                    {
                        logger.Warn(e, string.Format("Failed to include {0} into instrumented apk.", fileName));
                    }
                }

            }
        }

        private static string GetTempPath(string sourceApk)
        {
            return Path.Combine(Path.GetDirectoryName(sourceApk), "unziptmp");
        }
        private static void ExtractSourceApk(string sourceApk, string tempPath)
        {
            ZipUtil.ExtractAll(sourceApk, tempPath);

        }
        /// <summary>
        /// Lists the source entry names that are absent from the destination. META-INF/CERT.RSA is
        /// dropped, whereas META-INF/services/x and res/key.sf are kept, since both conditions must
        /// hold for an entry to be dropped.
        /// </summary>
        private static List<string> FindRessources(string sourceApk, string destApk)
        {
            bool HasBacklistedExtension(string path)
            {
                return ignoreExt.Contains(Path.GetExtension(path).ToLowerInvariant());
            }
            var fileNames = new List<string>();
            using (var zfSourceApk = new ZipFile(sourceApk))
            using (var zfDestApk = new ZipFile(destApk))
            {
                foreach (ZipEntry entry in zfSourceApk)
                {
                    if (zfDestApk.GetEntry(entry.Name) == null)
                    {
                        if (!entry.Name.StartsWith(ignoreFolder) || !HasBacklistedExtension(entry.Name))
                        {
                            fileNames.Add(entry.Name);
                        }
                    }
                }
            }
            return fileNames;
        }
        /// <summary>
        /// Hands an already opened file to the zip library; GetSource returns the same stream every
        /// time, and Dispose closes it. FileMode.Open throws for a missing file, which
        /// CopyCustomRessources catches and logs.
        /// </summary>
        internal class FileStreamDataSource : IStaticDataSource, System.IDisposable
        {

            private readonly FileStream fs;
            public FileStreamDataSource(string fileName)
            {
                fs = new FileStream(fileName, FileMode.Open);
            }

            public Stream GetSource()
            {
                return fs;
            }

            public void Dispose()
            {

                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

    }
}
