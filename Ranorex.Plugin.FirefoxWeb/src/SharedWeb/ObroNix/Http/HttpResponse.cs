using System;
using System.Text;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    /// <summary>
    /// A HTTP response to be delivered to client.
    /// </summary>
    public sealed class HttpResponse
    {
        private string cachedContentString;
        private bool cachedContentStringSet;

        public HttpResponse(HttpStatus status)
        {
            Status = status;
        }

        public HttpResponse(HttpStatus status, HttpRequest request, string content, string mimeType = null) : this(status)
        {
            Request = request;
            if (content != null) SetContent(content, mimeType ?? "text/plain");
        }

        public HttpResponse(HttpStatus status, HttpRequest request, byte[] content, string mimeType = null) : this(status)
        {
            Request = request;
            if (content != null) SetContent(content, mimeType ?? "application/octet-stream");
        }

        /// <summary>
        /// Gets or sets the HTTP status of the response.
        /// </summary>
        public HttpStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the request this response is a response to.
        /// </summary>
        public HttpRequest Request { get; set; }

        /// <summary>
        /// Gets or sets content type of the response.
        /// </summary>
        /// <remarks>
        /// The content type must be a valid MIME-type.
        /// </remarks>
        public string ContentType { get; set; }

        /// <summary>
        /// Gets the content of the response.
        /// </summary>
        public byte[] ContentData { get; private set; }

        /// <summary>
        /// Attach a content to this response.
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
        /// Attach a string to this response. The string will be encoded
        /// using UTF8 encoding.
        /// </summary>
        /// <param name="data">String data to attach. If null, no content is attached.</param>
        /// <param name="mimeType">MIME type of provided content.</param>
        public void SetContent(string data, string mimeType)
        {
            SetContent(data == null ? null : Encoding.UTF8.GetBytes(data), mimeType);
        }

        /// <summary>
        /// Get a lazily loaded copy of the content, interpret as UTF8 string.
        /// </summary>
        /// <returns>New string object representing the entity body of response.</returns>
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
