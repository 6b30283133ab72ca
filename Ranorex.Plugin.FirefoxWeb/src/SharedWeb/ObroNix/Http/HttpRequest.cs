using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    /// <summary>
    /// A HTTP request sent from remote client.
    /// </summary>
    public sealed class HttpRequest
    {
        private readonly Dictionary<string, string> headers;
        private string cachedContentString;
        private bool cachedContentStringSet;

        /// <summary>
        /// Create a new request object used by clients to construct a request.
        /// </summary>
        public HttpRequest(HttpMethod method, string localUrl)
        {
            Method = method;
            LocalUrl = localUrl;
            LocalUrlRaw = localUrl;
            Parameters = new Dictionary<string, string>();

            headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        internal HttpRequest(HttpListenerRequest request)
        {
            // Set the basic request data
            Method = ParseUtil.GetMethodFromString(request.HttpMethod);

            LocalUrlRaw = request.Url.AbsolutePath;
            LocalUrl = Uri.UnescapeDataString(request.Url.AbsolutePath);

            // URL-encoded query parameters
            QueryString = request.Url.Query.TrimStart('?');
            ContentType = request.ContentType;

            // Fetch URL-encoded query parameters
            Parameters = ParseUtil.DecodeUrlParameters(QueryString);

            // Fetch headers
            headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var key in request.Headers.AllKeys)
            {
                if (key != null)
                    headers[key] = request.Headers[key];
            }

            // Process data if there is some
            if (request.HasEntityBody)
            {
                using (var stream = request.InputStream)
                {
                    using (var ms = new MemoryStream())
                    {
                        stream.CopyTo(ms);
                        ContentData = ms.ToArray();
                    }
                }
            }

        }

        /// <summary>
        /// Gets the method of this request.
        /// </summary>
        public HttpMethod Method { get; }

        /// <summary>
        /// Gets the local URL of the request.
        /// </summary>
        /// <remarks>
        /// The local URL has the form /dir/page1,
        /// which belongs to full URL http://domain/dir/page1
        /// and has the same form as the first line of HTTP request.
        /// This string is unescaped, i.e. escaped values
        /// like the colon (%3A) are translated back to raw string
        /// (:). Should you wish to use the raw string up to this point,
        /// refer to <see cref="LocalUrlRaw"/>.
        /// </remarks>
        public string LocalUrl { get; }

        /// <summary>
        /// Gets the local URL as raw string, i.e. unaltered form
        /// which was provided by the client.
        /// </summary>
        public string LocalUrlRaw { get; }

        /// <summary>
        /// Gets the parameters list from the query string.
        /// </summary>
        public IDictionary<string, string> Parameters { get; }

        /// <summary>
        /// Gets the query string of request, i.e. the key-value pairs
        /// separated by ampersands (&amp;)
        /// </summary>
        public string QueryString { get; private set; } = string.Empty;

        /// <summary>
        /// Gets or sets the content type of the request.
        /// </summary>
        /// <remarks>
        /// Content type must be MIME-compatible value.
        /// </remarks>
        public string ContentType { get; set; }

        /// <summary>
        /// Gets a raw copy of content of the request.
        /// </summary>
        public byte[] ContentData { get; private set; }

        /// <summary>
        /// Gets a value of one of the standard request fields.
        /// </summary>
        /// <param name="name">Name of the field.</param>
        /// <returns>String value of the requested field or null if value is missing.</returns>
        public string GetField(string name)
        {
            return headers.TryGetValue(name, out string value) ? value : null;
        }

        /// <summary>
        /// Get a lazily loaded copy of the content, interpret as UTF8 string.
        /// </summary>
        /// <returns>New string object representing the entity body of request.</returns>
        public string GetContentString()
        {
            if (!cachedContentStringSet)
            {
                cachedContentString = ContentData == null ? null : Encoding.UTF8.GetString(ContentData);
                cachedContentStringSet = true;
            }
            return cachedContentString;
        }

        /// <summary>
        /// Attach a content to this request.
        /// </summary>
        /// <param name="data">Array of bytes with content data. If null, no content is attached.</param>
        /// <param name="mimeType">MIME type of provided content.</param>
        public void SetContent(byte[] data, string mimeType)
        {
            ContentData = data;
            cachedContentStringSet = false;
            ContentType = mimeType;
        }

        /// <summary>
        /// Attach a string to this request. The string will be encoded
        /// using UTF8 encoding.
        /// </summary>
        /// <param name="data">String data to attach. If null, no content is attached.</param>
        /// <param name="mimeType">MIME type of provided content.</param>
        public void SetContent(string data, string mimeType)
        {
            SetContent(data == null ? null : Encoding.UTF8.GetBytes(data), mimeType);
        }

        /// <summary>
        /// Gets a complete target URL with query string included.
        /// </summary>
        /// <returns>LocalUrl with query string.</returns>
        public string GetTargetUrl()
        {
            return QueryString.Length > 0 ? LocalUrl + "?" + QueryString : LocalUrl;
        }
    }
}
