/*
 * Abstraction over web calls: typed POST and PUT with a request body, GET with or without a
 * cancellation token, and DELETE with no result.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Dex.Components.Network;

internal interface IWebApi
{
  Task<TResponse> PostAsync<TResponse, TRequest>(Uri uri, TRequest payload);
  Task<TResponse> PutAsync<TResponse, TRequest>(Uri uri, TRequest payload);
  Task<TResponse> GetAsync<TResponse>(Uri uri);
  Task<TResponse> Get<TResponse>(Uri uri, CancellationToken cancellation);
  Task DeleteAsync(Uri uri);
}
