/*
 * Turns each TestRail API method into a typed async call over one shared HttpClient. The public
 * methods only build a path from the method name and ids, then pick a transport helper: SendAsync
 * for single JSON objects, GetListAsync for lists, and PostFileAsync for multipart uploads. All
 * three end in ReadAsync. ReadAsync sends the request, maps a non-2xx answer to an exception
 * carrying status, body and headers, and deserializes the body with Newtonsoft.Json. Each overload
 * without a token passes CancellationToken.None, and nothing here retries.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The TestRail REST API v2 client: each call is one request at "&lt;method&gt;/&lt;ids&gt;" below the
    /// API root that <see cref="TestRailApiWrapper.Create"/> gives, with JSON bodies. An answer other
    /// than 2xx throws <see cref="ClientException{Error}"/> when the body carries the service's error
    /// message, else <see cref="ClientException"/>.
    /// </summary>
    public partial class Client : IClient
    {
        /// <summary>
        /// Prefix joined to every path by plain string concatenation. Nothing inserts a slash or
        /// '?', so it must end exactly where the method name begins. Query arguments such as
        /// "&amp;suite_id=" rely on a '?' already being part of it.
        /// </summary>
        private readonly string baseUrl;
        /// <summary>
        /// Supplied by the caller and never disposed here, so it can outlive this client. No
        /// request built here adds headers beyond the body's content type, so anything else the
        /// server needs must already come with this instance.
        /// </summary>
        private readonly HttpClient httpClient;

        /// <summary>
        /// Neither argument is checked, and a null httpClient fails only when the first request is
        /// sent.
        /// </summary>
        public Client(string baseUrl, HttpClient httpClient)
        {
            this.baseUrl = baseUrl;
            this.httpClient = httpClient;
        }

        public string BaseUrl => baseUrl;

        #region cases, fields, templates

        public Task<IEnumerable<FieldDefinition>> Get_case_fieldsAsync() => Get_case_fieldsAsync(CancellationToken.None);

        /// <summary>
        /// Passes no list name, so the answer is taken only as a bare JSON array; an object answer
        /// is not searched for a list.
        /// </summary>
        public Task<IEnumerable<FieldDefinition>> Get_case_fieldsAsync(CancellationToken cancellationToken)
            => GetListAsync<FieldDefinition>("get_case_fields", null, cancellationToken);

        public Task<IEnumerable<CaseType>> Get_case_typesAsync() => Get_case_typesAsync(CancellationToken.None);

        public Task<IEnumerable<CaseType>> Get_case_typesAsync(CancellationToken cancellationToken)
            => GetListAsync<CaseType>("get_case_types", null, cancellationToken);

        public Task<IEnumerable<FieldDefinition>> Get_result_fieldsAsync() => Get_result_fieldsAsync(CancellationToken.None);

        public Task<IEnumerable<FieldDefinition>> Get_result_fieldsAsync(CancellationToken cancellationToken)
            => GetListAsync<FieldDefinition>("get_result_fields", null, cancellationToken);

        public Task<IEnumerable<Template>> Get_templatesAsync(int project_id) => Get_templatesAsync(project_id, CancellationToken.None);

        /// <summary>
        /// An object answer is unwrapped under "templates", and a bare array is read directly, so
        /// either shape works.
        /// </summary>
        public Task<IEnumerable<Template>> Get_templatesAsync(int project_id, CancellationToken cancellationToken)
            => GetListAsync<Template>("get_templates/" + project_id, "templates", cancellationToken);

        public Task<Case> Add_caseAsync(int section_id, Case @case) => Add_caseAsync(section_id, @case, CancellationToken.None);

        public Task<Case> Add_caseAsync(int section_id, Case @case, CancellationToken cancellationToken)
            => SendAsync<Case>(HttpMethod.Post, "add_case/" + section_id, @case, cancellationToken);

        public Task<Case> Update_caseAsync(int case_id, Case @case) => Update_caseAsync(case_id, @case, CancellationToken.None);

        public Task<Case> Update_caseAsync(int case_id, Case @case, CancellationToken cancellationToken)
            => SendAsync<Case>(HttpMethod.Post, "update_case/" + case_id, @case, cancellationToken);

        public Task<IEnumerable<Case>> Get_casesAsync(int project_id, int suite_id) => Get_casesAsync(project_id, suite_id, CancellationToken.None);

        /// <summary>
        /// The suite goes in as a query argument: project 4 and suite 7 give
        /// "get_cases/4&amp;suite_id=7" after the base URL. Only the answer's "cases" list is read.
        /// </summary>
        public Task<IEnumerable<Case>> Get_casesAsync(int project_id, int suite_id, CancellationToken cancellationToken)
            => GetListAsync<Case>("get_cases/" + project_id + "&suite_id=" + suite_id, "cases", cancellationToken);

        public Task Delete_caseAsync(int case_id) => Delete_caseAsync(case_id, CancellationToken.None);

        /// <summary>
        /// A POST with a null body, which SendAsync sends as "{}". The answer is read as object and
        /// dropped, so only a failure status reaches the caller.
        /// </summary>
        public Task Delete_caseAsync(int case_id, CancellationToken cancellationToken)
            => SendAsync<object>(HttpMethod.Post, "delete_case/" + case_id, null, cancellationToken);

        #endregion

        #region projects, suites, sections

        public Task<Project> Add_projectAsync(Project project) => Add_projectAsync(project, CancellationToken.None);

        public Task<Project> Add_projectAsync(Project project, CancellationToken cancellationToken)
            => SendAsync<Project>(HttpMethod.Post, "add_project", project, cancellationToken);

        public Task<Project> Get_projectAsync(int project_id) => Get_projectAsync(project_id, CancellationToken.None);

        public Task<Project> Get_projectAsync(int project_id, CancellationToken cancellationToken)
            => SendAsync<Project>(HttpMethod.Get, "get_project/" + project_id, null, cancellationToken);

        public Task<IEnumerable<Project>> Get_projectsAsync(bool? is_completed) => Get_projectsAsync(is_completed, CancellationToken.None);

        /// <summary>
        /// A null filter adds nothing; true gives "get_projects&amp;is_completed=1" and false gives
        /// "get_projects&amp;is_completed=0".
        /// </summary>
        public Task<IEnumerable<Project>> Get_projectsAsync(bool? is_completed, CancellationToken cancellationToken)
            => GetListAsync<Project>(
                "get_projects" + (is_completed.HasValue ? "&is_completed=" + (is_completed.Value ? "1" : "0") : string.Empty),
                "projects",
                cancellationToken);

        public Task<Project> Update_projectAsync(int project_id, Project project) => Update_projectAsync(project_id, project, CancellationToken.None);

        public Task<Project> Update_projectAsync(int project_id, Project project, CancellationToken cancellationToken)
            => SendAsync<Project>(HttpMethod.Post, "update_project/" + project_id, project, cancellationToken);

        public Task Delete_projectAsync(int project_id) => Delete_projectAsync(project_id, CancellationToken.None);

        public Task Delete_projectAsync(int project_id, CancellationToken cancellationToken)
            => SendAsync<object>(HttpMethod.Post, "delete_project/" + project_id, null, cancellationToken);

        public Task<Suite> Get_suiteAsync(int suite_id) => Get_suiteAsync(suite_id, CancellationToken.None);

        public Task<Suite> Get_suiteAsync(int suite_id, CancellationToken cancellationToken)
            => SendAsync<Suite>(HttpMethod.Get, "get_suite/" + suite_id, null, cancellationToken);

        public Task<Suite> Update_suiteAsync(int suite_id, Suite suite) => Update_suiteAsync(suite_id, suite, CancellationToken.None);

        public Task<Suite> Update_suiteAsync(int suite_id, Suite suite, CancellationToken cancellationToken)
            => SendAsync<Suite>(HttpMethod.Post, "update_suite/" + suite_id, suite, cancellationToken);

        public Task Delete_suiteAsync(int suite_id) => Delete_suiteAsync(suite_id, CancellationToken.None);

        public Task Delete_suiteAsync(int suite_id, CancellationToken cancellationToken)
            => SendAsync<object>(HttpMethod.Post, "delete_suite/" + suite_id, null, cancellationToken);

        public Task<Suite> Add_suiteAsync(int project_id, Suite suite) => Add_suiteAsync(project_id, suite, CancellationToken.None);

        public Task<Suite> Add_suiteAsync(int project_id, Suite suite, CancellationToken cancellationToken)
            => SendAsync<Suite>(HttpMethod.Post, "add_suite/" + project_id, suite, cancellationToken);

        public Task<Suites> Get_suitesAsync(int project_id) => Get_suitesAsync(project_id, CancellationToken.None);

        public async Task<Suites> Get_suitesAsync(int project_id, CancellationToken cancellationToken)
        {
            // An empty or missing list still yields a Suites whose collection is empty, never
            // null.
            var suites = await GetListAsync<Suite>("get_suites/" + project_id, "suites", cancellationToken).ConfigureAwait(false);
            return new Suites { Suites1 = new System.Collections.ObjectModel.ObservableCollection<Suite>(suites) };
        }

        public Task<Section> Add_sectionAsync(int project_id, Section section) => Add_sectionAsync(project_id, section, CancellationToken.None);

        public Task<Section> Add_sectionAsync(int project_id, Section section, CancellationToken cancellationToken)
            => SendAsync<Section>(HttpMethod.Post, "add_section/" + project_id, section, cancellationToken);

        public Task<IEnumerable<Section>> Get_sectionsAsync(int project_id, int suite_id) => Get_sectionsAsync(project_id, suite_id, CancellationToken.None);

        public Task<IEnumerable<Section>> Get_sectionsAsync(int project_id, int suite_id, CancellationToken cancellationToken)
            => GetListAsync<Section>("get_sections/" + project_id + "&suite_id=" + suite_id, "sections", cancellationToken);

        public Task Delete_sectionAsync(int section_id) => Delete_sectionAsync(section_id, CancellationToken.None);

        public Task Delete_sectionAsync(int section_id, CancellationToken cancellationToken)
            => SendAsync<object>(HttpMethod.Post, "delete_section/" + section_id, null, cancellationToken);

        #endregion

        #region runs, plans, results

        public Task<TestRun> Get_runAsync(int run_id) => Get_runAsync(run_id, CancellationToken.None);

        public Task<TestRun> Get_runAsync(int run_id, CancellationToken cancellationToken)
            => SendAsync<TestRun>(HttpMethod.Get, "get_run/" + run_id, null, cancellationToken);

        public Task<IEnumerable<TestRun>> Get_runsAsync(int project_id, int suite_id) => Get_runsAsync(project_id, suite_id, CancellationToken.None);

        public Task<IEnumerable<TestRun>> Get_runsAsync(int project_id, int suite_id, CancellationToken cancellationToken)
            => GetListAsync<TestRun>("get_runs/" + project_id + "&suite_id=" + suite_id, "runs", cancellationToken);

        public Task<IEnumerable<Dictionary<string, object>>> Get_plansAsync(int project_id) => Get_plansAsync(project_id, CancellationToken.None);

        /// <summary>
        /// Plans are kept as raw name/value maps, with nested JSON values left as Json.NET tokens
        /// inside them.
        /// </summary>
        public Task<IEnumerable<Dictionary<string, object>>> Get_plansAsync(int project_id, CancellationToken cancellationToken)
            => GetListAsync<Dictionary<string, object>>("get_plans/" + project_id, "plans", cancellationToken);

        public Task<TestplanDetailInfo> Get_planAsync(int plan_id) => Get_planAsync(plan_id, CancellationToken.None);

        public Task<TestplanDetailInfo> Get_planAsync(int plan_id, CancellationToken cancellationToken)
            => SendAsync<TestplanDetailInfo>(HttpMethod.Get, "get_plan/" + plan_id, null, cancellationToken);

        public Task<ResultResponse> Add_result_for_caseAsync(int run_id, int case_id, ResultRequest result)
            => Add_result_for_caseAsync(run_id, case_id, result, CancellationToken.None);

        /// <summary>
        /// Both ids go into the path, run first: run 5 and case 9 give "add_result_for_case/5/9".
        /// </summary>
        public Task<ResultResponse> Add_result_for_caseAsync(int run_id, int case_id, ResultRequest result, CancellationToken cancellationToken)
            => SendAsync<ResultResponse>(HttpMethod.Post, "add_result_for_case/" + run_id + "/" + case_id, result, cancellationToken);

        public Task<IEnumerable<ResultResponse>> Add_results_for_casesAsync(int run_id, Results results)
            => Add_results_for_casesAsync(run_id, results, CancellationToken.None);

        /// <summary>
        /// Read through SendAsync, not GetListAsync, so the answer must be a bare array. An object
        /// answer throws the deserialization ClientException, and an empty body yields null rather
        /// than an empty sequence.
        /// </summary>
        public Task<IEnumerable<ResultResponse>> Add_results_for_casesAsync(int run_id, Results results, CancellationToken cancellationToken)
            => SendAsync<IEnumerable<ResultResponse>>(HttpMethod.Post, "add_results_for_cases/" + run_id, results, cancellationToken);

        public Task<TestRun> Add_runAsync(int project_id, TestRun run) => Add_runAsync(project_id, run, CancellationToken.None);

        public Task<TestRun> Add_runAsync(int project_id, TestRun run, CancellationToken cancellationToken)
            => SendAsync<TestRun>(HttpMethod.Post, "add_run/" + project_id, run, cancellationToken);

        public Task<TestRun> Update_runAsync(int run_id, TestRun run) => Update_runAsync(run_id, run, CancellationToken.None);

        public Task<TestRun> Update_runAsync(int run_id, TestRun run, CancellationToken cancellationToken)
            => SendAsync<TestRun>(HttpMethod.Post, "update_run/" + run_id, run, cancellationToken);

        public Task<TestRun> Update_run_in_planAsync(int run_id, TestRun run) => Update_run_in_planAsync(run_id, run, CancellationToken.None);

        /// <summary>
        /// Posts to update_run_in_plan_entry rather than update_run, with the run id as the only
        /// path argument.
        /// </summary>
        public Task<TestRun> Update_run_in_planAsync(int run_id, TestRun run, CancellationToken cancellationToken)
            => SendAsync<TestRun>(HttpMethod.Post, "update_run_in_plan_entry/" + run_id, run, cancellationToken);

        public Task<IEnumerable<User>> Get_usersAsync() => Get_usersAsync(CancellationToken.None);

        public Task<IEnumerable<User>> Get_usersAsync(CancellationToken cancellationToken)
            => GetListAsync<User>("get_users", "users", cancellationToken);

        public Task<IEnumerable<Milestone>> Get_milestonesAsync(int project_id) => Get_milestonesAsync(project_id, CancellationToken.None);

        public Task<IEnumerable<Milestone>> Get_milestonesAsync(int project_id, CancellationToken cancellationToken)
            => GetListAsync<Milestone>("get_milestones/" + project_id, "milestones", cancellationToken);

        #endregion

        #region attachments

        /// <summary>
        /// Only a path overload exists for results, so this upload cannot be cancelled.
        /// </summary>
        public Task<AddAttachmentResult> Add_attachment_to_resultAsync(int result_id, string attachment_path)
            => PostFileAsync<AddAttachmentResult>("add_attachment_to_result/" + result_id, attachment_path, CancellationToken.None);

        public Task<object> Add_attachment_to_runAsync(int run_id, FileParameter attachment)
            => Add_attachment_to_runAsync(run_id, attachment, CancellationToken.None);

        public Task<object> Add_attachment_to_runAsync(int run_id, FileParameter attachment, CancellationToken cancellationToken)
            => PostFileAsync<object>("add_attachment_to_run/" + run_id, attachment, cancellationToken);

        public Task<object> Add_attachment_to_runAsync(int run_id, string attachment_path)
            => PostFileAsync<object>("add_attachment_to_run/" + run_id, attachment_path, CancellationToken.None);

        public Task<object> Add_attachment_to_plan_entryAsync(int plan_id, string entry_id, FileParameter attachment)
            => Add_attachment_to_plan_entryAsync(plan_id, entry_id, attachment, CancellationToken.None);

        public Task<object> Add_attachment_to_plan_entryAsync(int plan_id, string entry_id, FileParameter attachment, CancellationToken cancellationToken)
            => PostFileAsync<object>("add_attachment_to_plan_entry/" + plan_id + "/" + entry_id, attachment, cancellationToken);

        /// <summary>
        /// entry_id is a string and is appended to the path as it is, without any escaping.
        /// </summary>
        public Task<object> Add_attachment_to_plan_entryAsync(int plan_id, string entry_id, string attachment_path)
            => PostFileAsync<object>("add_attachment_to_plan_entry/" + plan_id + "/" + entry_id, attachment_path, CancellationToken.None);

        #endregion

        #region transport

        /// <summary>
        /// Opens the file before any request is built, so a missing or locked file throws the file
        /// system's exception rather than a ClientException. The stream stays open until the upload
        /// has been awaited, and only the file name without its folder is sent.
        /// </summary>
        private async Task<T> PostFileAsync<T>(string path, string filePath, CancellationToken cancellationToken)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return await PostFileAsync<T>(path, new FileParameter(stream, Path.GetFileName(filePath)), cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends one multipart part named "attachment", and a missing file name falls back to
        /// "attachment" as well. The caller's stream is read from its current position, so a stream
        /// already read to its end uploads nothing.
        /// </summary>
        private async Task<T> PostFileAsync<T>(string path, FileParameter attachment, CancellationToken cancellationToken)
        {
            using (var content = new MultipartFormDataContent())
            {
                content.Add(new StreamContent(attachment.Data), "attachment", attachment.FileName ?? "attachment");
                // No JSON content type is set here, since MultipartFormDataContent carries its own
                // multipart type with a boundary.
                var request = new HttpRequestMessage(HttpMethod.Post, baseUrl + path) { Content = content };
                return await ReadAsync<T>(request, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Only POST gets a body: a null body becomes "{}" so every POST carries a JSON object, and
        /// for GET the body argument is ignored. The task from ReadAsync is returned as it is,
        /// which also hands ReadAsync the request to dispose.
        /// </summary>
        private Task<T> SendAsync<T>(HttpMethod method, string path, object body, CancellationToken cancellationToken)
        {
            var request = new HttpRequestMessage(method, baseUrl + path);
            if (method == HttpMethod.Post)
            {
                request.Content = new StringContent(body == null ? "{}" : JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            return ReadAsync<T>(request, cancellationToken);
        }

        /// <summary>
        /// Reads a list answer: a JSON array, or (as paginated methods answer) an object holding the list under
        /// <paramref name="listName"/>.
        /// </summary>
        private async Task<IEnumerable<T>> GetListAsync<T>(string path, string listName, CancellationToken cancellationToken)
        {
            // Fetched as a raw JToken so the answer's shape can be checked before binding; an
            // empty body comes back as null.
            var token = await SendAsync<JToken>(HttpMethod.Get, path, null, cancellationToken).ConfigureAwait(false);
            // Example: {"size":2,"cases":[…]} with list name "cases" is narrowed to that array,
            // while a bare array skips this step.
            if (token is JObject obj && listName != null)
            {
                token = obj[listName];
            }
            // A missing list key, an empty body or a JSON null all give an empty sequence instead
            // of null, so callers can enumerate the result directly.
            return token == null || token.Type == JTokenType.Null ? Enumerable.Empty<T>() : token.ToObject<List<T>>();
        }

        /// <summary>
        /// Disposes the request together with the response once the body is read. The body is read
        /// as text first so it can be attached to any exception.
        /// </summary>
        private async Task<T> ReadAsync<T>(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using (request)
            using (var response = await httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false))
            {
                var responseText = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The numeric code as text: 503 becomes "503", the form IsBusy compares against.
                var status = ((int)response.StatusCode).ToString();
                if (!response.IsSuccessStatusCode)
                {
                    // Response headers and content headers are merged by name, so a name present
                    // in both becomes one entry with all its values. Content-Type, for instance,
                    // comes only from the content headers.
                    var headers = response.Headers.Concat(response.Content?.Headers ?? Enumerable.Empty<KeyValuePair<string, IEnumerable<string>>>())
                        .GroupBy(h => h.Key)
                        .ToDictionary(g => g.Key, g => g.SelectMany(h => h.Value));
                    Error error = null;
                    try
                    {
                        // A body that is not JSON, such as an HTML error page, throws here and is
                        // ignored, leading to the generic exception below. An empty body
                        // deserializes to null, with the same outcome.
                        error = JsonConvert.DeserializeObject<Error>(responseText);
                    }
                    catch (JsonException)
                    {
                    }
                    // Only a parsed body with Error1 set counts as the service's own error and
                    // gives ClientException<Error>. A JSON body without it falls through to the
                    // generic exception, and either way the status, raw body and headers travel
                    // with it.
                    if (error?.Error1 != null)
                    {
                        throw new ClientException<Error>("A server side error occurred.", status, responseText, headers, error, null);
                    }
                    throw new ClientException("The HTTP status code of the response was not expected (" + status + ").", status, responseText, headers, null);
                }
                if (string.IsNullOrWhiteSpace(responseText))
                {
                    // An empty 2xx body returns default(T): null for reference types, including
                    // the object answers of deletes, and zero for value types. Callers of
                    // SendAsync may therefore receive null.
                    return default(T);
                }
                try
                {
                    return JsonConvert.DeserializeObject<T>(responseText);
                }
                catch (JsonException exception)
                {
                    // A 2xx body that does not fit T is reported with the success status and raw
                    // text, the JsonException as inner exception, and no headers.
                    throw new ClientException("Could not deserialize the response body.", status, responseText, null, exception);
                }
            }
        }

        #endregion
    }
}
