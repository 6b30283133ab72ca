/*
 * Converts between HTTP method strings and HttpMethod values, normalizes and splits URI paths into
 * segments, and decodes query strings into dictionaries. SplitUriPath builds on NormalizeUriPath,
 * and the methods keep no state.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    /// <summary>
    /// String parsing utilities for HTTP request/response parsing.
    /// </summary>
    internal static class ParseUtil
    {
        public static HttpMethod GetMethodFromString(string method)
        {
            // Matching is exact and case-sensitive, so "get" or an unlisted verb such as "PATCH"
            // yields HttpMethod.Invalid.
            switch (method)
            {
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

        public static string GetMethodString(HttpMethod method)
        {
            // Uses the enum member name, so Get becomes "GET" and Invalid becomes "INVALID".
            return method.ToString().ToUpperInvariant();
        }

        /// <summary>
        /// Null or "" gives "/", and "dir/page/" gives "/dir/page". Only one trailing slash is
        /// removed, so "/a//" gives "/a/".
        /// </summary>
        public static string NormalizeUriPath(string path)
        {
            if (String.IsNullOrEmpty(path))
                return "/";

            if (!path.StartsWith("/", StringComparison.Ordinal))
                path = "/" + path;

            // Fix trailing slash
            if (path.Length > 1 && path.EndsWith("/", StringComparison.Ordinal))
                path = path.Substring(0, path.Length - 1);

            return path;
        }

        public static string[] SplitUriPath(string path)
        {
            // "/a/b/" becomes "a/b" and then ["a","b"]. Inner empty segments stay, so "a//b" gives
            // ["a","","b"].
            path = NormalizeUriPath(path).TrimStart('/');

            // Empty path => no segments, not 1 blank segment
            return path.Length == 0 ? Array.Empty<string>() : path.Split('/');
        }

        /// <summary>
        /// Decode URL encoded parameters into dictionary.
        /// </summary>
        public static Dictionary<string, string> DecodeUrlParameters(string queryString)
        {
            var result = new Dictionary<string, string>();

            if (String.IsNullOrEmpty(queryString))
                return result;

            // "a=1&&b" gives a="1" and b=null. Empty pairs are skipped, and a repeated key keeps
            // its last value.
            foreach (var pair in queryString.Split('&'))
            {
                if (pair.Length == 0) continue;

                var delim = pair.IndexOf('=');
                if (delim < 0)
                {
                    // No '=' found - UrlParameter('url_parameter')
                    var key = Uri.UnescapeDataString(pair);
                    if (key.Length > 0) result[key] = null;
                    continue;
                }
                // Regular UrlParameter('key', 'value') => key=value
                var k = pair.Substring(0, delim);
                // The split is at the first '=', so "a=b=c" maps a to "b=c", and "a=" maps a to
                // "". UnescapeDataString leaves '+' as is.
                var v = pair.Substring(delim + 1);
                var ku = Uri.UnescapeDataString(k);
                var vu = Uri.UnescapeDataString(v);
                // Pairs whose decoded key is empty, such as "=x", are dropped.
                if (ku.Length > 0)
                    result[ku] = vu;
            }

            return result;
        }
    }
}
