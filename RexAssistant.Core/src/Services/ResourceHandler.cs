using System;
using System.IO;
using System.Linq;
using System.Reflection;
using NLog;
using RexAssistant.Core.Utils;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Handles serving embedded WebView resources from the RexAssistant.React assembly.
    /// Bridges WebView's virtual host approach with .NET embedded resources.
    /// </summary>
    public class ResourceHandler : IResourceHandler
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        // Resource path prefix in embedded resource names
        private const string ResourcePrefix = "RexAssistant.UI.dist";

        /// <summary>
        /// Resolves resource requests from WebView virtual host to embedded resources.
        /// Maps paths like "/index.html" to "RexAssistant.UI.dist.index.html"
        /// </summary>
        public Stream HandleResourceRequest(string requestPath)
        {
            try
            {
                Logger.Trace($"Handling resource request: {requestPath}");

                // Normalize the path
                string normalizedPath = NormalizePath(requestPath);

                Logger.Trace($"Normalized path: {normalizedPath}");

                // Convert path to embedded resource name
                string resourceName = ConvertPathToResourceName(normalizedPath);
                Logger.Trace($"Resource name: {resourceName}");

                // Load embedded resource from the RexAssistant.React assembly
                Assembly assembly = Assembly.Load("RexAssistant.React");
                if (assembly == null)
                {
                    Logger.Error("Could not load RexAssistant.React assembly");
                    return null;
                }

                // Resource names are case-sensitive, so a request must match the dotted name
                // exactly.
                Stream resourceStream = assembly.GetManifestResourceStream(resourceName);

                if (resourceStream == null)
                {
                    Logger.Error($"Resource not found in RexAssistant.React: {resourceName} (requested: {requestPath})");

                    // Log available resources for debugging
                    Logger.Info($"Available {assembly.GetManifestResourceNames().Length} resources in assembly:");
                    foreach (string res in assembly.GetManifestResourceNames()
                        .Where(r => r.StartsWith(ResourcePrefix))
                        .Take(20))
                    {
                        Logger.Info($"  - {res}");
                    }

                    return null;
                }

                Logger.Trace($"Loaded resource stream: {resourceName}");
                return resourceStream;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"Error handling resource request: {requestPath}");
                return null;
            }
        }

        /// <summary>
        /// Gets the MIME type for a file extension (without the dot).
        /// </summary>
        public string GetMimeType(string fileExtension)
        {
            return MimeTypeMapper.GetMimeType(fileExtension);
        }

        /// <summary>
        /// Normalizes WebView2 virtual host paths for resource lookup.
        /// Handles paths like:
        /// - "/" → "index.html"
        /// - "/index.html" → "index.html"
        /// - "index_BDoDp_2D.js" → "index_BDoDp_2D.js" (already normalized)
        /// </summary>
        private string NormalizePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return "index.html";

            // Remove leading slash
            if (path.StartsWith("/"))
                path = path.Substring(1);

            // Normalize backslashes to forward slashes
            path = path.Replace("\\", "/");

            // Handle directory requests
            if (path.EndsWith("/"))
                path += "index.html";

            // Remove empty paths
            if (string.IsNullOrEmpty(path))
                path = "index.html";

            return path;
        }

        /// <summary>
        /// Converts a normalized path to an embedded resource name.
        /// Maps "index.html" → "RexAssistant.UI.dist.index.html"
        /// Maps "assets/index.js" → "RexAssistant.UI.dist.assets.index.js"
        /// </summary>
        private string ConvertPathToResourceName(string normalizedPath)
        {
            // Replace path separators with dots for embedded resource names
            string resourcePath = normalizedPath.Replace("/", ".");

            // Build full resource name
            return $"{ResourcePrefix}.{resourcePath}";
        }
    }
}
