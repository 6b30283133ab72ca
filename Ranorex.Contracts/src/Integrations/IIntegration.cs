/*
 * Declares an integration's lifecycle. It covers starting and synchronizing against an owner
 * window and configuring test runs. It also checks whether any project, or one given project, is
 * integrated, removes the integration, authenticates, gives the base address and toggles automatic
 * sync.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Contracts.Integrations.Studio.Types;

namespace Ranorex.Contracts.Integrations
{
    internal interface IIntegration
    {
        void Start(Window owner);
        Task StartSynchronization(Window owner);
        Task<bool> StartSynchronizationWithoutResult(Window owner);
        TestRunParameters ShowTestRunConfigDialog(Window owner);
        bool IsAnyIntegrated();
        bool IsIntegrated(SuperId projectId);
        void RemoveIntegration();
        void Authenticate(Window owner);
        Uri GetBaseUri();
        bool GetAutomaticSyncEnabled();
        void SetAutomaticSyncEnabled(bool enabled);
    }
}
