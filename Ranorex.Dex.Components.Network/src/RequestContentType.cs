/*
 * Wraps a fixed media-type string so a named value can be passed where a string is expected; both
 * the implicit conversion and ToString return the wrapped text.
 */
using Ranorex.Dex.Infrastructure;

namespace Ranorex.Dex.Components.Network
{
  sealed class RequestContentType
  {
    private readonly string contentType;
    
    private RequestContentType(string contentType)
    {
      this.contentType = contentType;
    }

    public static implicit operator string(RequestContentType ct)
    {
      return ct.contentType;
    }

    public override string ToString()
    {
      return contentType;
    }

    public static RequestContentType Json = new RequestContentType("application/json");
  }
}
