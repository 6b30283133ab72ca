using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Ranorex.SharedWeb.ObroNix.Http {
  /// <summary>
  /// HTTP request received from client.
  /// </summary>
  public sealed class HttpRequest {
    /// <summary>
    /// Keys compare case-insensitively, so GetField("content-type") finds a header sent as
    /// "Content-Type".
    /// </summary>
    readonly Dictionary<string, string> headers;
    string cachedContentString;
    /// <summary>
    /// Separate flag because null is a valid cached result when there is no content, so the string
    /// alone cannot mark "not computed yet".
    /// </summary>
    bool cachedContentStringSet;

    /// <summary>Gets the query string without the leading question mark.</summary>
    public string QueryString { get; private set; } = string.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpRequest"/> class.
    /// </summary>
    /// <param name="method">The HTTP method.</param>
    /// <param name="localUrl">The local URL.</param>
    public HttpRequest(HttpMethod method, string localUrl) {
      Method = method;
      LocalUrl = localUrl;
      // Requests built here get no unescaping, so the raw and decoded paths are the same string.
      LocalUrlRaw = localUrl;
      Parameters = new Dictionary<string, string>();
      headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpRequest"/> class.
    /// </summary>
    /// <param name="request">The request.</param>
    internal HttpRequest(HttpListenerRequest request) {
      Method = ParseUtil.GetMethodFromString(request.HttpMethod);
      // LocalUrlRaw keeps percent escapes; LocalUrl decodes them, so "/a%20b" becomes "/a b" and
      // an escaped "%2F" turns into a real slash.
      LocalUrlRaw = request.Url.AbsolutePath;
      LocalUrl = Uri.UnescapeDataString(request.Url.AbsolutePath);
      // Url.Query includes the leading "?", or is empty when there is no query; trimming gives
      // "a=1&b=2" or "".
      QueryString = request.Url.Query.TrimStart(new[] { '?' });
      ContentType = request.ContentType;
      Parameters = ParseUtil.DecodeUrlParameters(QueryString);

      headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      // AllKeys can contain a null entry, which cannot be a dictionary key; a repeated name keeps
      // the combined value the collection returns.
      foreach(var header in request.Headers.AllKeys)
        if(header != null)
          headers[header] = request.Headers[header];

      // Without a body ContentData stays null rather than an empty array, and GetContentString
      // then returns null.
      if(request.HasEntityBody)
        using(var input = request.InputStream)
        using(var memory = new MemoryStream()) {
          // The whole body is read into memory; disposing the input stream also lets the listener
          // finish the connection.
          input.CopyTo(memory);
          ContentData = memory.ToArray();
        }
    }

    /// <summary>Gets the HTTP method.</summary>
    public HttpMethod Method { get; }
    /// <summary>Gets the request path without query string.</summary>
    public string LocalUrl { get; }
    /// <summary>Gets the raw request path.</summary>
    public string LocalUrlRaw { get; }

    /// <summary>Gets the parameters from the query string.</summary>
    public IDictionary<string, string> Parameters { get; }
    /// <summary>Gets or sets the content type.</summary>
    public string ContentType { get; set; }
    /// <summary>Gets the data the client attached to the request.</summary>
    public byte[] ContentData { get; private set; }

    /// <summary>
    /// Gets the string value for a HTTP header.
    /// </summary>
    /// <param name="name">The header name.</param>
    /// <returns>Value for the header; or <c>null</c>.</returns>
    public string GetField(string name)
      => headers.TryGetValue(name, out var value) ? value : null;

    /// <summary>
    /// Returns the request content as a string.
    /// </summary>
    public string GetContentString() {
      if(!cachedContentStringSet) {
        cachedContentString = ContentData == null ? null : Encoding.UTF8.GetString(ContentData);
        cachedContentStringSet = true;
      }

      return cachedContentString;
    }

    /// <summary>Sets the content data and content type.</summary>
    /// <param name="data">The data.</param>
    /// <param name="mimeType">Type of the MIME.</param>
    public void SetContent(byte[] data, string mimeType) {
      ContentData = data;
      // New content invalidates the cached string so the next GetContentString decodes the new
      // bytes.
      cachedContentStringSet = false;
      ContentType = mimeType;
    }

    /// <summary>Sets the content data and content type.</summary>
    /// <param name="data">The data.</param>
    /// <param name="mimeType">Type of the MIME.</param>
    public void SetContent(string data, string mimeType)
      => SetContent(data == null ? null : Encoding.UTF8.GetBytes(data), mimeType);

    /// <summary>
    /// Gets the "target URL" of this request, i.e., the local path <b>including</b> the query string.
    /// </summary>
    /// <returns>Returns the local URL, with query string.</returns>
    public string GetTargetUrl() => string.IsNullOrEmpty(QueryString) ? LocalUrl : LocalUrl + "?" + QueryString;
  }
}
