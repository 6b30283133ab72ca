using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    /// <summary>
    /// An HTTP-Request.
    /// </summary>
    public sealed class HttpRequest
    {
        readonly Dictionary<string, string> headers;


        /// <summary>
        /// Create a new HTTP-Request object.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="localUrl">The url relative to the server.</param>
        public HttpRequest(HttpMethod method, string localUrl)
        {
            Method = method;
            LocalUrl = localUrl;
            LocalUrlRaw = localUrl;
            Parameters = new Dictionary<string, string>();
            // Header names compare case-insensitively, so GetField("origin") finds "Origin".
            headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }


        internal HttpRequest(HttpListenerRequest request)
        {
            Method = ParseUtil.GetMethodFromString(request.HttpMethod);
            LocalUrlRaw = request.Url.AbsolutePath;
            // LocalUrl is the unescaped path used for routing, while LocalUrlRaw keeps the escaped
            // form, so "/a%2Fb" stays one segment in the raw form but reads as "/a/b" here.
            LocalUrl = Uri.UnescapeDataString(request.Url.AbsolutePath);
            // Query includes the leading '?', which is trimmed so the query string and the parsed
            // parameters start at the first key.
            QueryString = request.Url.Query.TrimStart(new[] { '?' });
            ContentType = request.ContentType;
            Parameters = ParseUtil.DecodeUrlParameters(QueryString);
            headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in request.Headers.AllKeys)
            {
                // Only non-null header names are copied into the dictionary, since a null key
                // would throw.
                if (h == null)
                {
                    continue;
                }
                headers[h] = request.Headers[h];
            }
            // The body is read fully into memory once, because the input stream can only be
            // consumed a single time.
            if (request.HasEntityBody)
            {
                using (var inStream = request.InputStream)
                {
                    using (var contentMs = new MemoryStream())
                    {
                        inStream.CopyTo(contentMs);
                        ContentData = contentMs.ToArray();
                    }
                }
            }
        }


        /// <summary>
        /// The HTTP method.
        /// </summary>
        public HttpMethod Method { get; }


        /// <summary>
        /// The url relative to the server.
        /// </summary>
        public string LocalUrl { get; }
        /// <summary>
        /// The raw and encoded url relative to the server.
        /// </summary>
        public string LocalUrlRaw { get; }
        /// <summary>
        /// The query string.
        /// </summary>
        public string QueryString { get; private set; } = string.Empty;
        /// <summary>
        /// The decoded parameters of the query string.
        /// </summary>
        public IDictionary<string, string> Parameters { get; }


        /// <summary>
        /// The MIME content type of the content.
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Binary content of the body.
        /// </summary>
        public byte[] ContentData { get; private set; }

        /// <summary>
        /// Returns null when the header is absent, never throws.
        /// </summary>
        public string GetField(string name)
        {
            headers.TryGetValue(name, out var value);
            return value;
        }

        /// <summary>
        /// The decoded body is cached, and SetContent clears the flag so the next read decodes the
        /// new bytes.
        /// </summary>
        string cachedContentString;
        bool cachedContentStringSet;

        /// <summary>
        /// Textual content of the body.
        /// </summary>
        public string GetContentString()
        {
            if (!cachedContentStringSet)
            {
                // A missing body yields null rather than an empty string.
                cachedContentString = ContentData == null ? null : Encoding.UTF8.GetString(ContentData);
                cachedContentStringSet = true;
            }

            return cachedContentString;
        }

        /// <summary>
        /// Set the content of the request.
        /// </summary>
        /// <param name="data">The new content.</param>
        /// <param name="mimeType">The MIME type of the new content.</param>
        public void SetContent(byte[] data, string mimeType)
        {
            ContentData = data;
            cachedContentStringSet = false;
            ContentType = mimeType;
        }

        /// <summary>
        /// Set the content of the request.
        /// </summary>
        /// <param name="data">The new content.</param>
        /// <param name="mimeType">The MIME type of the new content.</param>
        public void SetContent(string data, string mimeType)
        {
            SetContent(data == null ? null : Encoding.UTF8.GetBytes(data), mimeType);
        }

        /// <summary>
        /// Gets the request URL for the purpose of post-redirect.
        ///
        /// Returns the full URL path and query string.
        /// </summary>
        public string GetTargetUrl()
        {
            // An empty query adds no trailing '?', so "/x" stays "/x" and "/x" with "a=1" becomes
            // "/x?a=1".
            if (!string.IsNullOrEmpty(QueryString))
            {
                return LocalUrl + "?" + QueryString;
            }

            return LocalUrl;
        }
    }
}
