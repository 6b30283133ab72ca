using System.IO;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Interface for handling resource requests from the WebView2 control
    /// </summary>
    public interface IResourceHandler
    {
        /// <summary>
        /// Handles a resource request and returns the resource stream
        /// </summary>
        /// <param name="requestPath">The requested resource path (e.g., "index.html", "assets/script.js")</param>
        /// <returns>A stream containing the resource data, or null if the resource is not found</returns>
        Stream? HandleResourceRequest(string requestPath);

        /// <summary>
        /// Determines the MIME type for a given file extension
        /// </summary>
        /// <param name="fileExtension">The file extension including the dot (e.g., ".html", ".js")</param>
        /// <returns>The MIME type for the file extension</returns>
        string GetMimeType(string fileExtension);
    }
}
