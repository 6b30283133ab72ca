using Ionic.Zip;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
    internal static class ZipUtil
    {
        /// <summary>
        /// Extracts every entry of the zip archive into the folder, replacing files that are there.
        /// </summary>
        public static void ExtractAll(string zipPath, string targetFolder)
        {
            using (var zip = ZipFile.Read(zipPath))
            {
                zip.ExtractAll(targetFolder, ExtractExistingFileAction.OverwriteSilently);
            }
        }
    }
}
