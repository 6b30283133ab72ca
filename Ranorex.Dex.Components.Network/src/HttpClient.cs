/*
 * Sends JSON requests to an agent's REST server and deserializes the replies. WebApi makes a fresh
 * HttpClient for each call through clientCreator and resolves relative paths against the server
 * URI with CU. It checks every JSON response with WhenFailedThrowException before deserializing it
 * with a shared KeyValueDataConverter. AgentApiClient maps the agent's job, log and file
 * operations onto paths such as Info, jobs, log and Files. ValidateAgentWebApi probes Info and
 * turns any failure into an empty result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Exceptions;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Infrastructure.Serialization.Json;
using Ranorex.Common.Types;
using Ranorex.Dex.Common;

// ReSharper disable once CheckNamespace
namespace Ranorex.Dex.Components.Network
{
  internal class WebApi : IWebApi
  {
    /// <summary>
    /// Called once per request, so each request gets a new client. The internal constructor lets
    /// tests inject their own factory.
    /// </summary>
    private readonly Func<HttpClient> clientCreator;
    private readonly Uri serverUri;
    /// <summary>
    /// Supplies the network name for the ClientId cookie and the display name that SetIssuer writes
    /// into jobs.
    /// </summary>
    protected readonly IUserId userId;

    internal Func<HttpClient> ClientCreator { get { return clientCreator; } }

    public WebApi(IUserId userId, Uri serverUri)
    {
      this.userId = userId;
      // CU and CreateClient both resolve against this URI, so it must be set before any request is
      // made.
      this.serverUri = serverUri.CheckNotNull(nameof(serverUri));
      clientCreator = CreateClient;
    }

    /// <summary>
    /// Tests only
    /// </summary>
    internal WebApi(Dex.Common.Types.UserId userId, Func<HttpClient> clientCreator)
    {
      this.clientCreator = clientCreator;
      this.userId = userId;
      // A fixed base URI lets CU still build absolute URIs when no real server is given.
      serverUri = new Uri("http://test.com");
    }

    public async Task<TResponse> PostAsync<TResponse, TRequest>(Uri uri, TRequest payload)
    {
      var httpClient = clientCreator();

      // Requests are serialized with default Json.NET settings, while replies are read with
      // KeyValueDataConverter, so the two directions are not handled the same way.
      var requestPayload = new StringContent(JsonConvert.SerializeObject(payload),
                                             Encoding.UTF8,
                                             RequestContentType.Json);

      var response = await httpClient.PostAsync(uri, requestPayload);

      // Non-success replies throw here, before the body is read, so Deserialize only ever sees a
      // successful reply.
      response.WhenFailedThrowException();

      var responseString = await response.Content.ReadAsStringAsync();

      return Deserialize<TResponse>(responseString);
    }

    public async Task<TResponse> PutAsync<TResponse, TRequest>(Uri uri, TRequest payload)
    {
      var httpClient = clientCreator();

      var requestPayload = new StringContent(JsonConvert.SerializeObject(payload),
                                             Encoding.UTF8,
                                             RequestContentType.Json);

      var response = await httpClient.PutAsync(uri, requestPayload);

      response.WhenFailedThrowException();

      var responseString = await response.Content.ReadAsStringAsync();

      return Deserialize<TResponse>(responseString);
    }

    public async Task<TResponse> GetAsync<TResponse>(Uri uri)
    {
      // The client and the response are disposed only after the body string has been read.
      using var httpClient = clientCreator();

      using var response = await httpClient.GetAsync(uri);

      response.WhenFailedThrowException();

      var responseString = await response.Content.ReadAsStringAsync();

      return Deserialize<TResponse>(responseString);
    }

    public async Task<TResponse> Get<TResponse>(Uri uri, System.Threading.CancellationToken cancellation)
    {
      try
      {
        using var httpClient = clientCreator();

        using var response = await httpClient.GetAsync(uri, cancellation);

        response.WhenFailedThrowException();

        var responseString = await response.Content.ReadAsStringAsync();

        return Deserialize<TResponse>(responseString);
      }
      catch (Exception e)
      {
        // A cancelled request returns default(TResponse) instead of throwing; any other
        // exception is rethrown.
        if (cancellation.IsCancellationRequested 
            || e is TaskCanceledException)
          return default(TResponse);
        // A bare throw keeps the original stack trace for failures that are not cancellations.
        throw;
      }
    }

    public async Task DeleteAsync(Uri uri)
    {
      var httpClient = clientCreator();

      var response = await httpClient.DeleteAsync(uri);

      response.WhenFailedThrowException();
    }

    public async Task<TResponse> DeleteAsync<TResponse>(Uri uri)
    {
      var httpClient = clientCreator();

      var response = await httpClient.DeleteAsync(uri);

      response.WhenFailedThrowException();

      var responseString = await response.Content.ReadAsStringAsync();

      return Deserialize<TResponse>(responseString);
    }

    private HttpClient CreateClient()
    {
      // Each client gets its own container holding a ClientId cookie scoped to serverUri, so the
      // cookie is sent only to requests matching that host and path.
      var cookieContainer = new CookieContainer();
      cookieContainer.Add(serverUri, new Cookie("ClientId", userId.NetworkName.Value));
      return new HttpClient(new HttpClientHandler { CookieContainer = cookieContainer });
    }

    private T Deserialize<T>(string serialized)
    {
      return JsonConvert.DeserializeObject<T>(serialized, Converter);
    }

    /// <summary>
    /// One static converter instance is shared by every deserialization in all WebApi instances.
    /// </summary>
    private static readonly KeyValueDataConverter Converter = new KeyValueDataConverter();

    protected Uri CU(string subUriFormat, params object[] formatArgs)
    {
      return new Uri(serverUri, string.Format(CultureInfo.InvariantCulture, subUriFormat, formatArgs));
    }
  }

  internal sealed class AgentApiClient : WebApi, IAgentNetworkApi, IRemoteFileStorage
  {
    private readonly CreateAgentApiOptions options;

    public AgentApiClient(IUserId userId, CreateAgentApiOptions options) : base(userId, options.ServerUri)
    {
      this.options = options;
    }

    public Uri Uri => options.ServerUri;

    public async Task<AgentData> GetInfoAsync()
    {
      // The reply is read as PlainAgentData and returned wrapped in a MutableAgentData.
      var ad = await this.GetAsync<PlainAgentData>(CU("Info"));
      return new MutableAgentData(ad);
    }

    public async Task<JobData> AssignNewJobAsync(JobData job)
    {
      var uri = CU("jobs");
      // SetIssuer changes the caller's job object before it is posted.
      return await this.PostAsync<JobData, JobData>(uri, SetIssuer(job));
    }

    public Task<System.Collections.Generic.IEnumerable<JobData>> GetJobsAsync(TimeSpan maxAge)
    {
      return this.GetAsync<System.Collections.Generic.IEnumerable<JobData>>(JobsUriByTimeRange(maxAge));
    }

    private Uri JobsUriByTimeRange(TimeSpan maxAge)
    {
      // TimeSpan.MaxValue means no age filter. Otherwise the span uses its invariant form, so one
      // hour gives jobs?maxAge=01:00:00.
      if (maxAge == TimeSpan.MaxValue) return CU("jobs");
      
      return CU("jobs?maxAge={0}", maxAge);
    }

    public async Task<TestExeState> GetStatusAsync(JobData job)
    {
      return await this.GetAsync<TestExeState>(CU("jobs/{0}/status", job.Id));
    }

    public async Task<System.Collections.Generic.IList<RemoteLogEntry>> GetNewLogEntriesAsync(DateTimeOffset newerThan)
    {
      // The separators are escaped so they are written literally. The seven fraction digits keep
      // the full tick precision, and converting to UTC first makes the caller's offset irrelevant.
      const string format = @"yyyy\-MM\-dd HH\:mm\:ss\.fffffff";
      var utcDate = newerThan.UtcDateTime.ToString(format, CultureInfo.InvariantCulture);
      return await this.GetAsync<System.Collections.Generic.IList<RemoteLogEntry>>(CU("log?newerThanUtc={0}", utcDate));
    }

    public Task CancelJobAsync(JobData job)
    {
      // Cancel is a GET. Its string reply is deserialized and then discarded.
      return GetAsync<string>(CU("jobs/{0}/cancel", job.Id));
    }

    public Task DeleteJobAsync(JobData job)
    {
      return DeleteAsync(CU("jobs/{0}", job.Id));
    }

    public Task DeleteJobsAsync(System.Collections.Generic.IEnumerable<JobData> jobs)
    {
      // Only the job ids are sent, all in one POST.
      return PostAsync<string, JobList>(CU("jobs/multi/delete"), new JobList(jobs.Select(x => x.Id)));
    }

    public Task PauseJobAsync(JobData job)
    {
      // Pause and resume use the same status endpoint. They differ only in the pauseStatus value,
      // which string.Format writes as the enum name.
      return this.PostAsync<TestExeState, JobData>(CU("jobs/{0}/status?pauseStatus={1}", job.Id, PauseStatus.Pausing), SetIssuer(job));
    }

    public Task ResumeJobAsync(JobData job)
    {
      return this.PostAsync<TestExeState, JobData>(CU("jobs/{0}/status?pauseStatus={1}", job.Id, PauseStatus.NotPaused), SetIssuer(job));
    }

    public Task<System.Collections.Generic.List<string>> GetAvailableFilesAsync()
    {
      return GetAsync<System.Collections.Generic.List<string>>(CU("Files"));
    }

    public async Task DownloadFileAsync(AbsoluteFilePath destination, string fileId, Action<int> progressChangedCallback)
    {
      // The download takes two steps: this request returns a URL string, and the file is then
      // streamed from that URL.
      string downloadUrl = await GetAsync<string>(CU(@"Files?resKey={0}", fileId));
      using(var client = ClientCreator())
      {
        // ResponseHeadersRead returns as soon as the headers arrive, so the body is streamed in
        // chunks instead of buffered whole.
        using (var response = await client.GetAsync(new Uri(downloadUrl), HttpCompletionOption.ResponseHeadersRead))
        {
          // This path uses EnsureSuccessStatusCode rather than the status-to-exception map, so
          // failures surface as HttpRequestException.
          response.EnsureSuccessStatusCode();

          // When Content-Length is missing the value is -1, and no progress is reported.
          var totalBytes = response.Content.Headers.ContentLength ?? -1L;
          using (var contentStream = await response.Content.ReadAsStreamAsync())
          {
            // FileMode.Create overwrites any existing file at the destination.
            using (var fileStream = new FileStream(destination.Value, FileMode.Create))
            {
              var buffer = new byte[81920];
              var totalRead = 0L;
              int bytesRead;
              while ((bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
              {
                await fileStream.WriteAsync(buffer, 0, bytesRead);
                totalRead += bytesRead;
                // The product is computed in long to avoid overflow. For example, 81920 of 327680
                // bytes reports 25.
                if (totalBytes > 0)
                  progressChangedCallback((int)(totalRead * 100 / totalBytes));
              }
            }
          }
        }
      }
    }

    public async Task<string> UploadFileAsync(AbsoluteFilePath source, Action<int> progressChangedCallback)
    {
      using (var client = ClientCreator())
      {
        using (var content = new MultipartFormDataContent())
        {
          var fileName = Path.GetFileName(source.Value);
          // The file stream is owned by the StreamContent and is disposed along with the multipart
          // content.
          var fileContent = new StreamContent(new FileStream(source.Value, FileMode.Open, FileAccess.Read));
          content.Add(fileContent, "file", fileName);

          var response = await client.PostAsync(CU("Files"), content);
          response.EnsureSuccessStatusCode();
          // The server replies with a JSON array of strings, and the first one is returned. An
          // empty array makes First throw InvalidOperationException.
          return JsonConvert.DeserializeObject<System.Collections.Generic.List<string>>(await response.Content.ReadAsStringAsync()).First();
        }
      }
    }

    private JobData SetIssuer(JobData j)
    {
      // An issuer that is already set is kept. Only a null or empty issuer is replaced with the
      // user's display name.
      if (NotSet(j.Issuer)) j.Issuer = userId.DisplayName.Value;

      return j;
    }

    private static bool NotSet(string issuer)
    {
      return string.IsNullOrEmpty(issuer);
    }
  }

  /// <summary>
  /// Checks whether an agent answers at the given URI.
  /// </summary>
  internal class ValidateAgentWebApi : WebApi
  {
    private readonly Uri uri;

    public ValidateAgentWebApi(IUserId userId, Uri uri)
      : base(userId, uri)
    {
      this.uri = uri;
    }

    /// <summary>
    /// Returns the agent data when Info answers, or None after logging any exception. The finally
    /// block logs the outcome in both cases.
    /// </summary>
    public async Task<Opt<PlainAgentData>> ValidateAsync()
    {
      var agentResult = Opt<PlainAgentData>.None;
      try
      {
        agentResult = Opt.From(await GetAsync<PlainAgentData>(CU("Info")));
      }
      catch (Exception ex)
      {
        RanorexLog.BackgroundTasks.Failed(ex);
      }
      finally
      {
        RanorexLog.BackgroundTasks.Executed($"Validate {uri} = {agentResult.HasValue}");
      }
      return agentResult;
    }
  }

  internal static class HttpResponseMessageExtensions
  {
    public static void WhenFailedThrowException(this HttpResponseMessage msg)
    {
      if (!msg.IsSuccessStatusCode)
      {
        // A 404 becomes NotFoundException and a 500 becomes InvalidOperationException. Any other
        // failure becomes a plain Exception. In each case the message is the reply body, read
        // synchronously.
        if (StatusCodeToExceptionCreatorMap.TryGetValue(msg.StatusCode, out var exceptionMapping))
          throw exceptionMapping(msg.Content.ReadAsStringAsync().Result);

        throw new Exception(msg.Content.ReadAsStringAsync().Result);
      }
      msg.EnsureSuccessStatusCode();
    }

    private static readonly Dictionary<HttpStatusCode, Func<string, Exception>> StatusCodeToExceptionCreatorMap = new Dictionary<HttpStatusCode, Func<string, Exception>>()
    {
      { HttpStatusCode.NotFound, s => new NotFoundException(s) },
      { HttpStatusCode.InternalServerError, e => new InvalidOperationException(e) }
    };
  }
}
