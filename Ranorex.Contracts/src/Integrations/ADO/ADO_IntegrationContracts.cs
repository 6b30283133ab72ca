/*
 * Declares contracts for an ADO integration: a settings object holding organization, project and
 * Pat, an API that lists test plans, suites and cases, a command interface for opening windows,
 * and a connection checker. Credentials are passed explicitly on every call.
 */
using System.Threading.Tasks;
using System.Windows;
using Ranorex.Common.Types;
using System.Reflection;

namespace Ranorex.Contracts.Integrations.ADO
{
    public class AdoSettingsDto
    {
        public string Organization { get; set; }
        public string ProjectName { get; set; }
        public string Pat { get; set; }
    }


    public interface IAdoApi
    {
        Task<bool> TestConnectionAsync(string organization, string project, string pat);
        Task<object> GetAllTestPlans(string organization, string project, string pat);
        /// <summary>
        /// Suites are scoped by planId, typically taken from a GetAllTestPlans result.
        /// </summary>
        Task<object> GetAllTestSuites(string organization, string project, string pat, string planId);
        Task<object> GetAllTestCases(string organization, string project, string pat, string planId, string suiteId);
    }

    public interface IAdoCommand
    {
        bool StartWizard(Window owner);
        void StartLogInView(Window owner);
        Assembly GetAdoModuleAssembly();
        string GetAdoModuleName();
        AbsoluteFilePath GetStoreFilePath();
    }

    public interface IAdoTestConnectionApi
    {
        /// <summary>
        /// Takes a server URL rather than organization and project.
        /// </summary>
        Task<bool> TestConnectionAsync(string serverUrl, string personalAccessToken);
        Task<string[]> GetProjectsAsync(string serverUrl, string personalAccessToken);
        Task<string[]> GetWorkItemTypesAsync(string serverUrl, string personalAccessToken, string projectName);
    }
}
