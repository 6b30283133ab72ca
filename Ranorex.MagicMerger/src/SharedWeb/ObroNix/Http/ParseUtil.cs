/*
 * Static helpers that turn raw HTTP request text into typed values. HttpRequest uses
 * GetMethodFromString for the method and DecodeUrlParameters for the query string. SplitUriPath
 * first runs NormalizeUriPath, so both apply the same path rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.SharedWeb.ObroNix.Http {
  static class ParseUtil {
    //
    // Summary:
    //     Gets the HttpMethod for the given string.
    public static HttpMethod GetMethodFromString(string method) {
      // The match is exact and case-sensitive, so "get" or any verb not listed here, such as
      // PATCH, returns Invalid.
      switch(method) {
        case "GET":
          return HttpMethod.Get;
        case "HEAD":
          return HttpMethod.Head;
        case "POST":
          return HttpMethod.Post;
        case "PUT":
          return HttpMethod.Put;
        case "DELETE":
          return HttpMethod.Delete;
        case "OPTIONS":
          return HttpMethod.Options;
        case "CONNECT":
          return HttpMethod.Connect;
        default:
          return HttpMethod.Invalid;
      }
    }

    //
    // Summary:
    //     Gets the method string for a given HttpMethod.
    public static string GetMethodString(HttpMethod method) => method.ToString().ToUpperInvariant();

    //
    // Summary:
    //     Normalizes an uri path.
    public static string NormalizeUriPath(string path) {
      if(string.IsNullOrEmpty(path))
        return "/";

      if(!path.StartsWith("/", StringComparison.Ordinal))
        path = "/" + path;

      // The length check keeps the root "/" as it is. Only one trailing slash is removed: "/a/b/"
      // becomes "/a/b", but "/a//" becomes "/a/".
      if(path.Length > 1 && path.EndsWith("/", StringComparison.Ordinal))
        path = path.Substring(0, path.Length - 1);

      return path;
    }

    //
    // Summary:
    //     Splits an uri path into its elements.
    public static string[] SplitUriPath(string path) {
      // TrimStart removes every leading slash. Example: "a/b/" is normalized to "/a/b", trimmed to
      // "a/b", then split into ["a","b"]. Null, "" and "/" all reach an empty string.
      var s = NormalizeUriPath(path).TrimStart(new char[1] { '/' });

      if(s.Length == 0)
        return Array.Empty<string>();

      // Empty segments are kept, so "a//b" yields ["a","","b"].
      return s.Split('/');
    }

    //
    // Summary:
    //     Decodes the url parameters from the query string.
    public static Dictionary<string, string> DecodeUrlParameters(string queryString) {
      var dictionary = new Dictionary<string, string>();

      if(string.IsNullOrEmpty(queryString))
        return dictionary;

      var pairs = queryString.Split('&');
      foreach(var pair in pairs) {
        if(pair.Length == 0)
          continue;

        // Only the first '=' separates key from value, so "a=b=c" gives key "a" and value "b=c".
        var separatorIndex = pair.IndexOf('=');
        // A bare "flag" is stored with a null value. That differs from "flag=", which stores an
        // empty string.
        if(separatorIndex < 0) {
          var name = Uri.UnescapeDataString(pair);
          if(name.Length > 0)
            dictionary[name] = null;

          continue;
        }

        var key = Uri.UnescapeDataString(pair.Substring(0, separatorIndex));
        var value = Uri.UnescapeDataString(pair.Substring(separatorIndex + 1));
        // Pairs with an empty key such as "=x" are dropped. For a duplicate key, the later pair
        // overwrites the earlier one.
        if(key.Length > 0)
          dictionary[key] = value;
      }

      return dictionary;
    }
  }
}
