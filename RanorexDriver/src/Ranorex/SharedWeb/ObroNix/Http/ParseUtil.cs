/*
 * Parsing helpers for the HTTP layer: method names to HttpMethod and back, URL path normalizing
 * and splitting, and query-string decoding into a dictionary.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    static class ParseUtil
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "get", "PATCH" or "TRACE" all map to Invalid.
        /// </summary>
        public static HttpMethod GetMethodFromString(string method)
        {
            switch (method)
            {
                case "GET": return HttpMethod.Get;
                case "HEAD": return HttpMethod.Head;
                case "POST": return HttpMethod.Post;
                case "PUT": return HttpMethod.Put;
                case "DELETE": return HttpMethod.Delete;
                case "OPTIONS": return HttpMethod.Options;
                case "CONNECT": return HttpMethod.Connect;
                default: return HttpMethod.Invalid;
            }
        }

        /// <summary>
        /// The enum name uppercased, so HttpMethod.Get gives "GET".
        /// </summary>
        public static string GetMethodString(HttpMethod method) => method.ToString().ToUpperInvariant();

        /// <summary>
        /// Null or empty becomes "/". Otherwise a leading slash is added and one trailing slash
        /// removed, so "a/b/" becomes "/a/b" and "/a//" becomes "/a/".
        /// </summary>
        public static string NormalizeUriPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "/";
            }

            // guarantee / prefix
            if (!path.StartsWith("/", StringComparison.Ordinal))
            {
                path = "/" + path;
            }

            // strip / suffix
            if (path.Length > 1 && path.EndsWith("/", StringComparison.Ordinal))
            {
                path = path.Substring(0, path.Length - 1);
            }

            return path;
        }


        /// <summary>
        /// After normalizing, all leading slashes are trimmed and the rest is split on '/'. So
        /// "/a/b/" gives [a, b], "/" gives an empty array, and "/a//b" keeps an empty middle
        /// segment.
        /// </summary>
        public static string[] SplitUriPath(string path)
        {
            // strip / prefix
            var uriPath = NormalizeUriPath(path).TrimStart('/');

            if (uriPath.Length == 0)
            {
                return Array.Empty<string>();
            }

            return uriPath.Split('/');
        }

        /// <summary>
        /// Splits on '&amp;', then each pair on its first '=', so values may contain '='. A name
        /// without '=' maps to null, empty names are dropped, and a repeated name keeps its last
        /// value. '+' is not turned into a space.
        /// </summary>
        public static Dictionary<string, string> DecodeUrlParameters(string queryString)
        {
            var paramDir = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(queryString))
            {
                return paramDir;
            }

            var parameterSets = queryString.Split('&');
            foreach (var parameter in parameterSets)
            {
                if (parameter.Length == 0)
                {
                    continue;
                }

                var boundary = parameter.IndexOf('=');
                if (boundary < 0)
                {
                    var key = Uri.UnescapeDataString(parameter);
                    if (key.Length > 0)
                    {
                        paramDir[key] = null;
                    }
                }
                else
                {
                    var key = Uri.UnescapeDataString(parameter.Substring(0, boundary));
                    var value = Uri.UnescapeDataString(parameter.Substring(boundary + 1));
                    if (key.Length > 0)
                    {
                        paramDir[key] = value;
                    }
                }
            }

            return paramDir;
        }
    }
}
