using System.Collections.Generic;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "11.12.16.0 (NJsonSchema v9.10.19.0 (Newtonsoft.Json v9.0.0.0))")]
    public interface IClient
    {
        Task<AddAttachmentResult> Add_attachment_to_resultAsync(int result_id, string attachment_path);

        Task<System.Collections.Generic.IEnumerable<FieldDefinition>> Get_case_fieldsAsync();

        Task<System.Collections.Generic.IEnumerable<FieldDefinition>> Get_case_fieldsAsync(CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<CaseType>> Get_case_typesAsync();

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<CaseType>> Get_case_typesAsync(CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<FieldDefinition>> Get_result_fieldsAsync();

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<FieldDefinition>> Get_result_fieldsAsync(CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Project> Add_projectAsync(Project project);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Project> Add_projectAsync(Project project, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Project> Get_projectAsync(int project_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Project> Get_projectAsync(int project_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Project>> Get_projectsAsync(bool? is_completed);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Project>> Get_projectsAsync(bool? is_completed, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Project> Update_projectAsync(int project_id, Project project);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Project> Update_projectAsync(int project_id, Project project, CancellationToken cancellationToken);

        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task Delete_projectAsync(int project_id);

        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task Delete_projectAsync(int project_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Suite> Get_suiteAsync(int suite_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Suite> Get_suiteAsync(int suite_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Suite> Update_suiteAsync(int suite_id, Suite suite);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Suite> Update_suiteAsync(int suite_id, Suite suite, CancellationToken cancellationToken);

        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task Delete_suiteAsync(int suite_id);

        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task Delete_suiteAsync(int suite_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Suite> Add_suiteAsync(int project_id, Suite suite);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Suite> Add_suiteAsync(int project_id, Suite suite, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Suites> Get_suitesAsync(int project_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Suites> Get_suitesAsync(int project_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Section> Add_sectionAsync(int project_id, Section section);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Section> Add_sectionAsync(int project_id, Section section, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Section>> Get_sectionsAsync(int project_id, int suite_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Section>> Get_sectionsAsync(int project_id, int suite_id, CancellationToken cancellationToken);

        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task Delete_sectionAsync(int section_id);

        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task Delete_sectionAsync(int section_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Template>> Get_templatesAsync(int project_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Template>> Get_templatesAsync(int project_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Case> Add_caseAsync(int section_id, Case @case);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Case> Add_caseAsync(int section_id, Case @case, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Case> Update_caseAsync(int case_id, Case @case);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<Case> Update_caseAsync(int case_id, Case @case, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Case>> Get_casesAsync(int project_id, int suite_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Case>> Get_casesAsync(int project_id, int suite_id, CancellationToken cancellationToken);

        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task Delete_caseAsync(int case_id);

        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task Delete_caseAsync(int case_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestRun> Get_runAsync(int run_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestRun> Get_runAsync(int run_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<TestRun>> Get_runsAsync(int project_id, int suite_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<TestRun>> Get_runsAsync(int project_id, int suite_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, object>>> Get_plansAsync(int project_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, object>>> Get_plansAsync(int project_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestplanDetailInfo> Get_planAsync(int plan_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestplanDetailInfo> Get_planAsync(int plan_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<ResultResponse> Add_result_for_caseAsync(int run_id, int case_id, ResultRequest result);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<ResultResponse> Add_result_for_caseAsync(int run_id, int case_id, ResultRequest result, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestRun> Add_runAsync(int project_id, TestRun run);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestRun> Add_runAsync(int project_id, TestRun run, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestRun> Update_runAsync(int run_id, TestRun run);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestRun> Update_runAsync(int run_id, TestRun run, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestRun> Update_run_in_planAsync(int run_id, TestRun run);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<TestRun> Update_run_in_planAsync(int run_id, TestRun run, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<User>> Get_usersAsync();

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<User>> Get_usersAsync(CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Milestone>> Get_milestonesAsync(int project_id);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<Milestone>> Get_milestonesAsync(int project_id, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<object> Add_attachment_to_runAsync(int run_id, FileParameter attachment);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<object> Add_attachment_to_runAsync(int run_id, FileParameter attachment, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<object> Add_attachment_to_plan_entryAsync(int plan_id, string entry_id, FileParameter attachment);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<object> Add_attachment_to_plan_entryAsync(int plan_id, string entry_id, FileParameter attachment, CancellationToken cancellationToken);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<ResultResponse>> Add_results_for_casesAsync(int run_id, Results results);

        /// <returns>OK</returns>
        /// <exception cref="ClientException">A server side error occurred.</exception>
        Task<System.Collections.Generic.IEnumerable<ResultResponse>> Add_results_for_casesAsync(int run_id, Results results, CancellationToken cancellationToken);
    }
}
