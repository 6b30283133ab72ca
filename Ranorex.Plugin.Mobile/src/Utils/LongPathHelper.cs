namespace Ranorex.Plugin.Mobile.Utils
{
    using System.IO;

    /// <summary>
    /// File operations on the decompiled app's tree, whose paths may pass the old 260-character limit (.NET 4.8 takes
    /// long paths where the system allows them).
    /// </summary>
    internal static class LongPathHelper
    {
        public static Stream CreateStreamRead(string path)
        {
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
    }
}
