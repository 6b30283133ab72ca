using System.IO;
using System.Text;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Opens text files for reading while other programs (e.g. a spreadsheet application) keep them open.
    /// </summary>
    internal static class FileReader
    {
        /// <summary>
        /// Opens the file shared for reading and writing; a byte order mark decides the encoding,
        /// otherwise <paramref name="defaultEncoding"/> is used.
        /// </summary>
        public static StreamReader OpenFile(string fileName, Encoding defaultEncoding)
        {
            var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            return new StreamReader(stream, defaultEncoding ?? Encoding.UTF8, true);
        }
    }
}
