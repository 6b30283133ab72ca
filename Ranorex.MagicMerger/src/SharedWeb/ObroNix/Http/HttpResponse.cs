using System;
using System.Text;

namespace Ranorex.SharedWeb.ObroNix.Http {
  /// <summary>
  /// HTTP response to a client request.
  /// </summary>
  public sealed class HttpResponse {
    /// <summary>
    /// Cache of the UTF-8 decoded content; the flag below is needed because null is a valid cached
    /// value.
    /// </summary>
    string cachedContentString;
    bool cachedContentStringSet;

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpResponse"/> class.
    /// </summary>
    /// <param name="status">The HTTP status.</param>
    public HttpResponse(HttpStatus status) {
      Status = status;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpResponse"/> class.
    /// </summary>
    /// <param name="status">The HTTP status.</param>
    /// <param name="request">The request to respond to.</param>
    /// <param name="content">The content.</param>
    /// <param name="mimeType">Type of the MIME.</param>
    public HttpResponse(HttpStatus status, HttpRequest request, string content, string mimeType = null)
      : this(status) {
      Request = request;

      // With null content no type is set and only headers are sent; text defaults to "text/plain".
      if(content != null)
        SetContent(content, mimeType ?? "text/plain");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpResponse"/> class.
    /// </summary>
    /// <param name="status">The HTTP status.</param>
    /// <param name="request">The request to respond to.</param>
    /// <param name="content">The content.</param>
    /// <param name="mimeType">Type of the MIME.</param>
    public HttpResponse(HttpStatus status, HttpRequest request, byte[] content, string mimeType = null)
      : this(status) {
      Request = request;

      // Binary content defaults to "application/octet-stream" when no MIME type is given.
      if(content != null)
        SetContent(content, mimeType ?? "application/octet-stream");
    }

    /// <summary>Gets or sets the status code.</summary>
    public HttpStatus Status { get; set; }
    /// <summary>
    /// Gets or sets the original request.
    /// </summary>
    /// <remarks>
    /// Usually the value is already set. But in some cases, when the response goes through middlewares,
    /// the request is not set. The server will set the appropriate request before exporting the result.
    /// </remarks>
    public HttpRequest Request { get; set; }

    /// <summary>
    /// Gets or sets the content type of the response, must be set when <see cref="ContentData"/> is set.
    /// </summary>
    public string ContentType { get; set; }
    /// <summary>
    /// Gets the content data. This is the data that is actually transmitted to the client.
    /// When this is <c>null</c>, only headers are sent.
    /// </summary>
    public byte[] ContentData { get; private set; }

    /// <summary>Sets the content data and content type.</summary>
    /// <param name="data">The data.</param>
    /// <param name="mimeType">Type of the MIME.</param>
    public void SetContent(byte[] data, string mimeType) {
      ContentData = data;
      // Resetting the flag forces a fresh decode, so the cached string never lags behind
      // ContentData.
      cachedContentStringSet = false;
      ContentType = mimeType;
    }

    /// <summary>Sets the content data and content type.</summary>
    /// <param name="data">The data.</param>
    /// <param name="mimeType">Type of the MIME.</param>
    public void SetContent(string data, string mimeType)
      => SetContent(data == null ? null : Encoding.UTF8.GetBytes(data), mimeType);

    /// <summary>
    /// Returns the response content as a string.
    /// </summary>
    public string GetContentString() {
      if(!cachedContentStringSet) {
        // Decoding is done once and reused until SetContent replaces the data.
        cachedContentString = ContentData == null ? null : Encoding.UTF8.GetString(ContentData);
        cachedContentStringSet = true;
      }

      return cachedContentString;
    }
  }
}
