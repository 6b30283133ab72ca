/*
 * Sends HTTP requests with HttpWebRequest and turns the JSON replies into plain dictionaries and
 * object arrays. Most methods resolve a relative URL against the base URI, may append a query
 * string, add a Basic Authorization header built once from the credentials, and then deserialize
 * the reply. The dictionary-body path folds GET bodies into the query string. ToDictionary,
 * ToArray and ProcessArrayEntry convert nested JSON objects and arrays recursively. The two token
 * overloads instead send to the URL as given with the token as the header, and UploadAsync posts
 * files as multipart form data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;

namespace Ranorex.Integrations.Services
{
    internal sealed class RestClient : IRestClient
    {
        private readonly Uri baseUri;
        /// <summary>
        /// The Base64 user:password value is computed on the first request rather than in the
        /// constructor, so the password is only read out of its SecureString when needed. Lazy's
        /// default mode runs that computation once, even across threads.
        /// </summary>
        private readonly Lazy<string> credentials;

        public RestClient(Uri baseUri, Credentials authData)
        {
            this.baseUri = baseUri.CheckNotNull(nameof(baseUri));
            credentials = new Lazy<string>(() => GetEncodedCredentials(authData));
        }

        /// <summary>
        /// Json.NET maps each element to a CLR value, leaving objects as JObject and arrays as
        /// JArray, and ProcessArrayEntry then converts those. For example, [1, {"a": 2}, [3]]
        /// becomes an object[] holding 1, a dictionary a → 2, and an object[] holding 3.
        /// </summary>
        public static object[] ToArray(JArray array)
        {
            return ((JToken)array).ToObject<object[]>().Select(ProcessArrayEntry).ToArray();
        }

        /// <summary>
        /// The shorter overloads pass null for whichever of query parameters or body they lack.
        /// </summary>
        public Task<IDictionary<string, object>> GetAsync(Uri url)
        {
            return GetAsync(url, null, null);
        }

        public Task<IDictionary<string, object>> GetAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams)
        {
            return GetAsync(url, urlParams, null);
        }

        public Task<IDictionary<string, object>> GetAsync(Uri url, IDictionary<string, object> body)
        {
            return GetAsync(url, null, body);
        }

        /// <summary>
        /// For GET, the dictionary SendRequestAsync moves any body entries into the query string. A
        /// reply that deserializes to null comes back as an empty dictionary.
        /// </summary>
        public async Task<IDictionary<string, object>> GetAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams,
            IDictionary<string, object> body)
        {
            return ToDictionary(await SendRequestAsync<JObject>(url, urlParams, body, "GET").ConfigureAwait(false));
        }
        static readonly HttpClient _http = new HttpClient();

        /// <summary>
        /// Unlike the Basic-auth methods, this uses url as given, without joining it to baseUri.
        /// The token is the whole Authorization value, so it must carry its own scheme. Nested
        /// objects and arrays in the reply stay as JObject and JArray, because only the top level
        /// is deserialized into the dictionary.
        /// </summary>
        public async Task<IDictionary<string, object>> GetAsync(Uri url, string token) 
        {
            var req = WebRequest.CreateHttp(url);
            req.Method = "GET";
            req.ContentType = "application/json";
            req.Headers["Authorization"] = token;
            using (var response = await req.GetResponseAsync())
            using (var stream = response.GetResponseStream())
            using (var reader = new System.IO.StreamReader(stream))
            {
                var text = await reader.ReadToEndAsync();
                return JsonConvert.DeserializeObject<Dictionary<string, object>>(text);
            }
        }

        /// <summary>
        /// Same URL and header handling as the token GetAsync. The body is sent as UTF-8 with an
        /// exact length, so "{}" gives Content-Length 2. A null body sends an empty POST with
        /// Content-Length 0.
        /// </summary>
        public async Task<IDictionary<string, object>> PostAsync(Uri url, string token, string jsonBody) 
        {
            var request = WebRequest.CreateHttp(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Headers["Authorization"] = token;

            if (jsonBody != null)
            {
                byte[] bodyBytes = Encoding.UTF8.GetBytes(jsonBody);
                // The length is set before the request stream is opened, since HttpWebRequest
                // accepts no header changes after that.
                request.ContentLength = bodyBytes.Length;

                using (Stream requestStream = await request.GetRequestStreamAsync().ConfigureAwait(false))
                {
                    await requestStream.WriteAsync(bodyBytes, 0, bodyBytes.Length);
                }
            }
            else
            {
                request.ContentLength = 0;
            }

            using (var response = await request.GetResponseAsync())
            using (var stream = response.GetResponseStream())
            using (var reader = new StreamReader(stream))
            {
                string text = await reader.ReadToEndAsync();
                return JsonConvert.DeserializeObject<Dictionary<string, object>>(text);
            }
        } 

        public Task<IEnumerable<object>> GetEnumerableAsync(Uri url)
        {
            return GetEnumerableAsync(url, null, null);
        }

        public Task<IEnumerable<object>> GetEnumerableAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams)
        {
            return GetEnumerableAsync(url, urlParams, null);
        }

        public Task<IEnumerable<object>> GetEnumerableAsync(Uri url, IDictionary<string, object> body)
        {
            return GetEnumerableAsync(url, null, body);
        }

        public async Task<IEnumerable<object>> GetEnumerableAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams,
            IDictionary<string, object> body)
        {
            // The reply must be a top-level JSON array; ToArray then converts every nested object
            // and array inside it.
            return ToArray(await SendRequestAsync<JArray>(url, urlParams, body, "GET").ConfigureAwait(false));
        }

        public Task<IDictionary<string, object>> PostAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams)
        {
            return PostAsync(url, urlParams, null);
        }

        public Task<IDictionary<string, object>> PostAsync(Uri url, IDictionary<string, object> body)
        {
            return PostAsync(url, null, body);
        }

        public async Task<IDictionary<string, object>> PostAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams,
            IDictionary<string, object> body)
        {
            return ToDictionary(await SendRequestAsync<JObject>(url, urlParams, body, "POST").ConfigureAwait(false));
        }

        public Task<IDictionary<string, object>> PutAsync(Uri url)
        {
            return PutAsync(url, null, null);
        }

        public Task<IDictionary<string, object>> PutAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams)
        {
            return PutAsync(url, urlParams, null);
        }

        public Task<IDictionary<string, object>> PutAsync(Uri url, IDictionary<string, object> body)
        {
            return PutAsync(url, null, body);
        }

        /// <summary>
        /// Five arguments select the object-body SendRequestAsync. The body is serialized as JSON
        /// whatever contentType says, since contentType only sets the header, and it is never moved
        /// into the query string.
        /// </summary>
        public async Task<IDictionary<string, object>> PostAsync(Uri url, object body, string contentType)
        {
            return ToDictionary(await SendRequestAsync<JObject>(url, null, body, "POST", contentType).ConfigureAwait(false));
        }

        public async Task<IDictionary<string, object>> PatchAsync(Uri url, object body, string contentType)
        {
            // Same path as the content-type PostAsync, with the PATCH method.
            return ToDictionary(await SendRequestAsync<JObject>(url, null, body, "PATCH", contentType).ConfigureAwait(false));
        }

        public async Task<IDictionary<string, object>> PutAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams,
            IDictionary<string, object> body)
        {
            return ToDictionary(await SendRequestAsync<JObject>(url, urlParams, body, "PUT").ConfigureAwait(false));
        }

        /// <summary>
        /// Every listed file that exists becomes one part named "file" carrying its file name.
        /// Missing paths are skipped without error, so an empty list or only missing files still
        /// sends a body holding just the closing boundary. The reply is disposed without being
        /// read.
        /// </summary>
        public async Task UploadAsync(Uri url, IList<Common.Types.FilePath> filePaths)
        {
            url = new Uri(baseUri, url);
            // Create the content
            var formDataBoundary = string.Format("----------{0:N}", Guid.NewGuid());
            var request = (HttpWebRequest)WebRequest.Create(url);

            request.Method = "POST";
            // The boundary is ten dashes and a fresh GUID's 32 hex digits, which makes a clash
            // with file bytes unlikely. Each part opens with -- plus the boundary, and the body
            // ends with the boundary followed by --.
            request.ContentType = string.Format("multipart/form-data; boundary={0}", formDataBoundary);
            request.Accept = "application/json";

            request.Headers.Add("Authorization", "Basic " + credentials.Value);
            // Atlassian REST endpoints expect this header, set to nocheck, on multipart uploads.
            request.Headers.Add("X-Atlassian-Token", "nocheck");

            using (var postDataStream = request.GetRequestStream())
            using (var streamWriter = new StreamWriter(postDataStream))
            {
                foreach (var filePath in filePaths)
                {
                    if (File.Exists(filePath.Value))
                    {
                        // Add filename
                        streamWriter.WriteLine("--{0}", formDataBoundary);
                        streamWriter.WriteLine($"Content-Disposition: form-data; name=\"file\"; filename=\"{Path.GetFileName(filePath.Value)}\"");
                        streamWriter.WriteLine("Content-Type: application/octet-stream");
                        streamWriter.WriteLine();

                        // The part headers sit in the writer's buffer. Flushing puts them into the
                        // request stream before CopyTo writes the file bytes straight to that
                        // stream; without it, the headers would land after the content.
                        streamWriter.Flush();

                        using (var fileStream = new FileStream(filePath.Value, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            fileStream.CopyTo(postDataStream);
                            // This line break stays buffered and goes out with the next part's
                            // headers or the closing boundary, so it still follows the file bytes.
                            streamWriter.WriteLine();
                        }
                    }
                }

                // Add closing boundary
                streamWriter.WriteLine("--" + formDataBoundary + "--");
                // Closing the writer flushes the closing boundary and closes the request stream,
                // which completes the body before the response is requested.
                streamWriter.Close();

                using (var response = await request.GetResponseAsync().ConfigureAwait(false))
                {
                    // A non-success status makes GetResponseAsync throw WebException, so reaching
                    // this line means the server accepted the upload.
                    return;
                }
            }
        }

        #region Helpers

        /// <summary>
        /// Reads JSON straight from the response stream without first buffering it into a string.
        /// An empty body yields default(T), which for JObject or JArray is null.
        /// </summary>
        private static T GetResponseObject<T>(WebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream()))
            using (var jsonReader = new JsonTextReader(reader))
            {
                return new JsonSerializer().Deserialize<T>(jsonReader);
            }
        }

        /// <summary>
        /// Builds the Basic authentication value: user a with password b gives a:b, which is Base64
        /// YTpi. NetworkCredential is used here to turn the SecureString password into plain text.
        /// </summary>
        private static string GetEncodedCredentials(Credentials data)
        {
            var credentialString = $"{data.Username}:{new NetworkCredential(string.Empty, data.Password).Password}";
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(credentialString));
        }

        /// <summary>
        /// Escapes every key and value with Uri.EscapeDataString, joins them as key=value pairs
        /// with ampersands, then drops the trailing ampersand. For example, ("q", "a b") and ("n",
        /// "1") give q=a%20b&amp;n=1. Callers use it only after Any() has returned true; with no
        /// pairs, Remove(-1, 1) would throw.
        /// </summary>
        private static string ToUrlParamString(IEnumerable<KeyValuePair<string, string>> par)
        {
            var builder = new StringBuilder();

            foreach (var pair in par)
            {
                builder
                    .Append(Uri.EscapeDataString(pair.Key))
                    .Append("=")
                    .Append(Uri.EscapeDataString(pair.Value))
                    .Append("&");
            }

            builder.Remove(builder.Length - 1, 1);
            return builder.ToString();
        }

        /// <summary>
        /// A null JObject gives an empty dictionary. Otherwise objects are converted before arrays,
        /// each recursing through ToDictionary or ToArray, so {"a": {"b": [1]}} becomes a →
        /// dictionary with b → object[] holding 1.
        /// </summary>
        private static Dictionary<string, object> ToDictionary(JObject json)
        {
            if (json == null)
            {
                return new Dictionary<string, object>();
            }

            var dict = ((JToken)json).ToObject<Dictionary<string, object>>();
            ProcessJObjectProperties(dict);
            ProcessJArrayProperties(dict);
            return dict;
        }

        private static void ProcessJObjectProperties(IDictionary<string, object> propertyValuePairs)
        {
            // The matching names are materialized with ToList before any value is replaced, so the
            // dictionary is not being enumerated while it is written to.
            propertyValuePairs
                .Select(property => new
                {
                    property,
                    propertyName = property.Key
                })
                .Select(t => new
                {
                    t,
                    value = t.property.Value
                })
                .Where(t => t.value is JObject)
                .Select(t => t.t.propertyName)
                .ToList()
                .ForEach((propertyName) => propertyValuePairs[propertyName] = ToDictionary((JObject)propertyValuePairs[propertyName]));
        }

        private static void ProcessJArrayProperties(IDictionary<string, object> propertyValuePairs)
        {
            // Same pattern as for objects, but JArray values are replaced by object arrays from
            // ToArray.
            propertyValuePairs
                .Select(property => new
                {
                    property,
                    propertyName = property.Key
                })
                .Select(t => new
                {
                    t,
                    value = t.property.Value
                })
                .Where(t => t.value is JArray)
                .Select(t => t.t.propertyName)
                .ToList()
                .ForEach((propertyName) => propertyValuePairs[propertyName] = ToArray((JArray)propertyValuePairs[propertyName]));
        }

        /// <summary>
        /// Through its mutual recursion with ToDictionary and ToArray, any depth is handled: [[{}]]
        /// becomes an object[] holding an object[] holding an empty dictionary. Scalars pass
        /// through unchanged.
        /// </summary>
        private static object ProcessArrayEntry(object value)
        {
            if (value is JObject @object)
            {
                return ToDictionary(@object);
            }
            else if (value is JArray array)
            {
                return ToArray(array);
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Serves the overloads that take an explicit content type and an untyped body. The body is
        /// written with JsonConvert whatever contentType says, and it is always kept in the request
        /// body, never moved into the query string.
        /// </summary>
        private async Task<T> SendRequestAsync<T>(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams, object body,
            string method, string contentType = "application/json")
        {
            url = new Uri(baseUri, url);

            if (urlParams != null && urlParams.Any())
            {
                // A reference of the form ?query keeps the path and replaces any query already in
                // url, so .../search?x=1 with q=a becomes .../search?q=a.
                url = new Uri(url, "?" + ToUrlParamString(urlParams));
            }

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.ContentType = contentType;
            // This sends Connection: close, so each request opens its own connection.
            request.KeepAlive = false;
            request.Headers.Add("Authorization", "Basic " + credentials.Value);

            if (body != null)
            {
                var content = JsonConvert.SerializeObject(body);

                using (var writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(content);
                }
            }

            // For a non-success status GetResponseAsync throws WebException, and no reply is
            // deserialized.
            using (var response = await request.GetResponseAsync().ConfigureAwait(false))
            {
                return GetResponseObject<T>(response);
            }
        }

        /// <summary>
        /// Serves the dictionary-body overloads. When a GET has a body, its entries are appended
        /// after any existing parameters: strings go in as they are and other values are
        /// JSON-serialized. For example, {"max": 5, "q": "x", "z": null} adds
        /// max=5&amp;q=x&amp;z=null.
        /// </summary>
        private async Task<T> SendRequestAsync<T>(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams,
            IDictionary<string, object> body, string method)
        {
            url = new Uri(baseUri, url);

            if (body != null && method == "GET")
            {
                // A GET request carries no body, so the body's entries go into the query string.
                urlParams = (urlParams ?? Enumerable.Empty<KeyValuePair<string, string>>()).Concat(body.Select(pair =>
                    new KeyValuePair<string, string>(pair.Key, pair.Value as string ?? JsonConvert.SerializeObject(pair.Value))));
                // Clearing the body keeps the code below from opening a request stream, which
                // HttpWebRequest does not allow for GET.
                body = null;
            }

            if (urlParams != null && urlParams.Any())
            {
                url = new Uri(url, "?" + ToUrlParamString(urlParams));
            }

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.ContentType = "application/json";
            request.KeepAlive = false;
            // The Authorization header must be added before GetRequestStream, because headers
            // cannot change once the request is started.
            request.Headers.Add("Authorization", "Basic " + credentials.Value);

            if (body != null)
            {
                var content = new JsonSerializer();

                using (var writer = new StreamWriter(request.GetRequestStream()))
                {
                    // The serializer writes the JSON straight into the request stream, and
                    // disposing the writer finishes the body before the response is requested.
                    content.Serialize(writer, body);
                }
            }

            using (var response = await request.GetResponseAsync().ConfigureAwait(false))
            {
                return GetResponseObject<T>(response);
            }
        }

        #endregion
    }
}
