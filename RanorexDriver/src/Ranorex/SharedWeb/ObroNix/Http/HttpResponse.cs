using System.Text;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    /// <summary>
    /// An HTTP-Response.
    /// </summary>
    public sealed class HttpResponse
    {
        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="status">The response status.</param>
        public HttpResponse(HttpStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="status">The response status.</param>
        public HttpResponse(HttpStatus status, HttpRequest request, string content, string mimeType = null)
            : this(status)
        {
            Request = request;

            // A null content leaves ContentData null, which the server treats as a response with
            // no body.
            if (content != null)
            {
                // Text defaults to text/plain and is stored as UTF-8 bytes.
                this.SetContent(content, mimeType ?? "text/plain");
            }
        }

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="status">The response status.</param>
        public HttpResponse(HttpStatus status, HttpRequest request, byte[] content, string mimeType = null)
            : this(status)
        {
            Request = request;
            if (content != null)
            {
                // Binary content defaults to application/octet-stream.
                this.SetContent(content, mimeType ?? "application/octet-stream");
            }
        }

        /// <summary>
        /// The HTTP response status.
        /// </summary>
        public HttpStatus Status { get; set; }

        /// <summary>
        /// The HTTP request associated with this response.
        /// </summary>
        public HttpRequest Request { get; set; }

        /// <summary>
        /// The MIME content type of the content.
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Binary content of the response.
        /// </summary>
        public byte[] ContentData { get; private set; }

        /// <summary>
        /// Set the content of the response.
        /// </summary>
        /// <param name="data">The new content.</param>
        /// <param name="mimeType">The MIME type of the new content.</param>
        public void SetContent(byte[] data, string mimeType)
        {
            ContentData = data;
            // Clears the cache flag so GetContentString does not return text for the old body.
            cachedContentStringSet = false;
            ContentType = mimeType;
        }

        /// <summary>
        /// Set the content of the response.
        /// </summary>
        /// <param name="data">The new content.</param>
        /// <param name="mimeType">The MIME type of the new content.</param>
        public void SetContent(string data, string mimeType)
        {
            SetContent(data == null ? null : Encoding.UTF8.GetBytes(data), mimeType);
        }

        string cachedContentString;
        bool cachedContentStringSet;

        /// <summary>
        /// Decodes the body as UTF-8 once and caches it until SetContent is called again.
        /// </summary>
        public string GetContentString()
        {
            if (!cachedContentStringSet)
            {
                cachedContentString = ContentData == null ? null : Encoding.UTF8.GetString(ContentData);
                cachedContentStringSet = true;
            }

            return cachedContentString;
        }
    }
}
