using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Ranorex.Common.Types;

namespace Ranorex.Contracts.Integrations
{
    /// <summary>
    /// This RestClient implementation is supposed to be used for communication
    /// with the 3rd party integration REST APIs. The implementation heavily
    /// relies on JSON and can be seen as suite for a JSON REST API.
    /// </summary>
    public interface IRestClient
    {
        /// <summary>
        /// Performs an async "GET" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> GetAsync(Uri url);

        /// <summary>
        /// Performs an async "GET" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="urlParams">Parameters which should be appended to the given endpoint's URL.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> GetAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams);

        /// <summary>
        /// Performs an async "GET" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// /// <param name="body">A dictionary which represents the body of the given GET request.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> GetAsync(Uri url, IDictionary<string, object> body);

        /// <summary>
        /// Performs an async "GET" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="urlParams">Parameters which should be appended to the given endpoint's URL.</param>
        /// /// <param name="body">A dictionary which represents the body of the given GET request.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> GetAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams, IDictionary<string, object> body);

        /// <summary>
        /// Performs an async "GET" request to the given endpoint
        /// using the given authentication token and returns a dictionary
        /// containing the first level of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="token">Authentication token.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> GetAsync(Uri url, string token);

        /// <summary>
        /// Performs an async "GET" request to the given endpoint and returns an enumerable
        /// containing all of the parsed items of the response's JSON body.
        /// </summary>
        /// <remarks>
        /// This method is to be used, when you suspect that the response's JSON body
        /// does not only contain the requested key-value-entries but also.
        /// This method should however also be used when the JSON body is known to only
        /// contain some kind of listable data.
        /// </remarks>
        /// <param name="url">The REST endpoint's url.</param>
        /// <returns>
        /// Returns a Task of an awaitable IEnumerable containing all of the parsed items
        /// of the response's JSON body
        /// </returns>
        Task<IEnumerable<object>> GetEnumerableAsync(Uri url);

        /// <summary>
        /// Performs an async "GET" request to the given endpoint and returns an enumerable
        /// containing all of the parsed items of the response's JSON body.
        /// </summary>
        /// <remarks>
        /// This method is to be used, when you suspect that the response's JSON body
        /// does not only contain the requested key-value-entries but also.
        /// This method should however also be used when the JSON body is known to only
        /// contain some kind of listable data.
        /// </remarks>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="urlParams">Parameters which should be appended to the given endpoint's URL.</param>
        /// <returns>
        /// Returns a Task of an awaitable IEnumerable containing all of the parsed items
        /// of the response's JSON body
        /// </returns>
        Task<IEnumerable<object>> GetEnumerableAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams);

        /// <summary>
        /// Performs an async "GET" request to the given endpoint and returns an enumerable
        /// containing all of the parsed items of the response's JSON body.
        /// </summary>
        /// <remarks>
        /// This method is to be used, when you suspect that the response's JSON body
        /// does not only contain the requested key-value-entries but also.
        /// This method should however also be used when the JSON body is known to only
        /// contain some kind of listable data.
        /// </remarks>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="body">A dictionary which represents the body of the given GET request.</param>
        /// <returns>
        /// Returns a Task of an awaitable IEnumerable containing all of the parsed items
        /// of the response's JSON body
        /// </returns>
        Task<IEnumerable<object>> GetEnumerableAsync(Uri url, IDictionary<string, object> body);

        /// <summary>
        /// Performs an async "GET" request to the given endpoint and returns an enumerable
        /// containing all of the parsed items of the response's JSON body.
        /// </summary>
        /// <remarks>
        /// This method is to be used, when you suspect that the response's JSON body
        /// does not only contain the requested key-value-entries but also.
        /// This method should however also be used when the JSON body is known to only
        /// contain some kind of listable data.
        /// </remarks>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="urlParams">Parameters which should be appended to the given endpoint's URL.</param>
        /// <param name="body">A dictionary which represents the body of the given GET request.</param>
        /// <returns>
        /// Returns a Task of an awaitable IEnumerable containing all of the parsed items
        /// of the response's JSON body
        /// </returns>
        Task<IEnumerable<object>> GetEnumerableAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams, IDictionary<string, object> body);

        /// <summary>
        /// Performs an async "POST" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="urlParams">Parameters which should be appended to the given endpoint's URL.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> PostAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams);

        /// <summary>
        /// Performs an async "POST" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="body">A dictionary which represents the body of the given POST request.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> PostAsync(
            Uri url,
            IDictionary<string, object> body
        );

        /// <summary>
        /// Performs an async "POST" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="token">Authentication token.</param>
        /// <param name="jsonBody">The data to be sent in the request body as JSON.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> PostAsync(
            Uri url,
            string token,
            string jsonBody
        );

        /// <summary>
        /// Performs an async "POST" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="urlParams">Parameters which should be appended to the given endpoint's URL.</param>
        /// <param name="body">A dictionary which represents the body of the given POST request.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> PostAsync(
            Uri url,
            IEnumerable<KeyValuePair<string, string>> urlParams,
            IDictionary<string,
            object> body);

        /// <summary>
        /// Performs an async "PUT" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> PutAsync(Uri url);

        /// <summary>
        /// Performs an async "PUT" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="urlParams">Parameters which should be appended to the given endpoint's URL.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> PutAsync(Uri url, IEnumerable<KeyValuePair<string, string>> urlParams);

        /// <summary>
        /// Performs an async "PUT" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="body">A dictionary which represents the body of the given POST request.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> PutAsync(Uri url, IDictionary<string, object> body);

        /// <summary>
        /// Performs an async "PUT" request to the given endpoint
        /// and returns a dictionary containing the first level 
        /// of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="urlParams">Parameters which should be appended to the given endpoint's URL.</param>
        /// <param name="body">A dictionary which represents the body of the given POST request.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> PutAsync(
            Uri url,
            IEnumerable<KeyValuePair<string, string>> urlParams,
            IDictionary<string, object> body
        );

        /// <summary>
        /// Performs an async "POST" request with arbitrary content type
        /// to the given endpoint and returns a dictionary containing
        /// the first level of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="body">A dictionary which represents the body of the given POST request.</param>
        /// <param name="contentType">Https mime type.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body
        /// </returns>
        Task<IDictionary<string, object>> PostAsync(
            Uri url,
            object body,
            string contentType
        );

        /// <summary>
        /// Performs an async "PATCH" request
        /// to the given endpoint and returns a dictionary containing
        /// the first level of the given response's JSON body.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="body">A dictionary which represents the body of the given POST request.</param>
        /// <param name="contentType">Https mime type.</param>
        /// <returns>
        /// Returns a Task of an awaitable dictionary containing the first level
        /// of the given response's JSON body.
        /// If an error occurs an exeption is thrown.
        /// </returns>
        Task<IDictionary<string, object>> PatchAsync(Uri url, object body, string contentType);

        /// <summary>
        /// Performs an async "POST" request with "multipart/form-data" content type
        /// to the given endpoint.
        /// </summary>
        /// <param name="url">The REST endpoint's url.</param>
        /// <param name="filePaths">Files to be uploaded.</param>
        /// <returns>
        /// Returns an awaitable Task.
        /// </returns>
        /// <exception cref="ArgumentException">Thrown when <paramref name="filePaths"/> is not readable.</exception>
        Task UploadAsync(
            Uri url,
            IList<FilePath> filePaths
        );
    }
}
