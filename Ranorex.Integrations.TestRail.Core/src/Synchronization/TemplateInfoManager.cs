/*
 * Provides the TestRail template id and case type id for a project, read from stored sync data and
 * refreshed from the TestRail API. When nothing is stored, fresh values are fetched and returned
 * in a new object that is not saved. When values are stored, that stored object is overwritten in
 * place. Only ClientException is caught; other errors, such as a missing default template, reach
 * the caller.
 */
using System.Linq;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Contracts.Integrations;
using NLog;
using System.Threading.Tasks;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    static class TemplateInfoManager
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public static async Task<TestRailTemplateInfo> TryUpdateTemplateInfoAsync(
            ITestRailApiWrapper apiWrapper,
            IDataStore<SyncData> dataStore,
            TestRailProjectId projectId)
        {
            var storedTemplateInfo = LoadTestRailProjectTemplateInfo(dataStore);
            if (storedTemplateInfo is null)
            {
                // These are fallback values for a failed fetch. If the template fetch succeeds and
                // the case type fetch fails, the fetched template id is kept together with the
                // fallback case type.
                var templateId = 1;
                var defaultCaseTypeId = 3;
                try
                {
                    templateId = await FetchDefaultTemplateAsync(apiWrapper, projectId);
                    defaultCaseTypeId = await FetchDefaultCaseTypeAsync(apiWrapper);
                }
                catch (ClientException ex)
                {
                    logger.Error("Creating the TemplateInfo has encountered an Error.", ex);
                }
                return new TestRailTemplateInfo {TemplateId = templateId, CaseTypeId = defaultCaseTypeId};
            }

            try
            {
                var templateId = await FetchDefaultTemplateAsync(apiWrapper, projectId);
                var caseTypeId = await FetchDefaultCaseTypeAsync(apiWrapper);
                // Both ids are assigned only after both fetches succeed, so a failure leaves the
                // stored info unchanged.
                storedTemplateInfo.TemplateId = templateId;
                storedTemplateInfo.CaseTypeId = caseTypeId;
            }
            catch (ClientException ex)
            {
                logger.Error("Verifying the TemplateInfo has encountered an Error.", ex);
            }

            return storedTemplateInfo;
        }

        static async Task<int> FetchDefaultTemplateAsync(ITestRailApiWrapper apiWrapper, TestRailProjectId projectId)
        {
            var templates = await apiWrapper.GetTemplatesAsync(projectId);
            // Exactly one template must be flagged default, else Single throws. A null flag counts
            // as not default, and a null id becomes -1.
            return templates.Single(t => t.Is_default == true).Id!.GetValueOrDefault(-1);
        }

        static async Task<int> FetchDefaultCaseTypeAsync(ITestRailApiWrapper apiWrapper)
        {
            var caseTypes = await apiWrapper.GetCaseTypesAsync();
            // Prefers a case type named exactly "Automated", compared case-sensitively; the single
            // default case type is used only when no such type exists.
            var automatedCaseType = caseTypes.SingleOrDefault(ct => ct.Name == "Automated");
            if (automatedCaseType is null)
            {
                var defaultCaseType = caseTypes.Single(t => t.Is_default ?? false);
                return defaultCaseType.Id!.GetValueOrDefault(-1);
            }

            return automatedCaseType.Id!.GetValueOrDefault(-1);
        }

        static TestRailTemplateInfo? LoadTestRailProjectTemplateInfo(IDataStore<SyncData> store)
            => store.Load().TestRailProject?.TemplateInfo;
    }
}
