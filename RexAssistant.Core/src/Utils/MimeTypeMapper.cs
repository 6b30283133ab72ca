using System.Web;

namespace RexAssistant.Core.Utils
{
    /// <summary>
    /// Content types of the web UI's files, by file extension.
    /// </summary>
    public static class MimeTypeMapper
    {
        /// <summary>
        /// Takes the extension with or without its dot; unknown extensions give application/octet-stream.
        /// </summary>
        public static string GetMimeType(string fileExtension)
        {
            return MimeMapping.GetMimeMapping("file." + (fileExtension ?? string.Empty).TrimStart('.'));
        }
    }
}
