/*
 * Exposes the TestRail integration to the host through IIntegration. UI actions (wizard,
 * synchronization progress, test run dialog, authentication) are handed straight to the injected
 * controls object. Integration state queries and the automatic sync flag read or write the sync
 * data store. Construction also starts auto-sync monitoring when it is enabled and not yet
 * running. It attaches one static network-error handler, guarded by a static lock and flag, so
 * creating several instances never stacks handlers. Failures in that startup work are logged and
 * swallowed, so construction still succeeds.
 */
using Ranorex.Contracts.Integrations;
using Ranorex.Integrations.TestRail.Controls;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using NLog;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi;

namespace Ranorex.Integrations.TestRail.Service
{
    internal sealed class IntegrationsTestRailServiceImpl : IIntegration
    {
        /// <summary>
        /// Shared by every instance: the lock serializes the check-and-set on the flag below, so
        /// the handler is attached once no matter how many instances are built or on which threads.
        /// </summary>
        private static readonly object subscriptionLock = new object();
        private static bool isSubscribedToAutoSyncEvents = false;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly ITestRailControls testRailControls;
        private readonly IDataStore<SyncData> dataStore;

        /// <summary>
        /// Static so the subscription does not depend on any one instance; a fresh notification
        /// service is built for each error, and any exception while notifying is logged here
        /// instead of escaping back into the code that raised the event.
        /// </summary>
        private static void OnAutoSyncNetworkErrorStatic(object sender, Core.Synchronization.AutoSyncNetworkErrorEventArgs e)
        {
            try
            {
                logger.Info($"AutoSync network error detected: {e.Exception?.Message}");
                
                var notificationService = new TestRailNotificationService();
                notificationService.NotifyApiCommunicationError(e.Exception, e.ApiEndpoint);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to send AutoSync network error notification");
            }
        }

        public IntegrationsTestRailServiceImpl(ITestRailControls testRailControls, IDataStore<SyncData> dataStore)
        {
            this.testRailControls = testRailControls.CheckNotNull(nameof(testRailControls));
            this.dataStore = dataStore.CheckNotNull(nameof(dataStore));
            
            try
            {
                var autoSyncService = Core.Synchronization.AutoSyncService.Instance;
                // Both conditions are needed: monitoring starts only when auto-sync is switched
                // on, and the IsMonitoring check keeps a second instance from calling
                // StartMonitoring again.
                if (autoSyncService.IsAutoSyncEnabled() && !autoSyncService.IsMonitoring)
                {
                    autoSyncService.StartMonitoring();
                    logger.Info("AutoSyncService started automatically on initialization");
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to initialize AutoSyncService on startup");
            }
            
            try
            {
                new TestRailNotificationService();
                // Runs after the monitoring attempt and in its own try, so a failure starting
                // monitoring does not prevent the error handler from being attached.
                EnsureAutoSyncErrorHandling();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to initialize TestRail notification service");
            }
        }

        public void Start(Window owner)
        {
            testRailControls.StartWizard(owner);
        }

        public Task StartSynchronization(Window owner)
        {
            return testRailControls.StartSynchronizationProgress(owner);
        }

        public Task<bool> StartSynchronizationWithoutResult(Window owner)
        {
            return testRailControls.StartSynchronizationProgressWithoutResult(owner);
        }
        
        public TestRunParameters ShowTestRunConfigDialog(Window owner)
        {
            return testRailControls.ShowTestRunConfigDialog(owner);
        }

        public bool IsAnyIntegrated()
        {
            // No null or None check and no catch here, unlike IsIntegrated, so any exception from
            // Load or a null result reaches the caller.
            return dataStore.Load().TestRailProject != null;
        }
        
        public bool IsIntegrated(SuperId projectId)
        {
            try
            {
                // Missing data, the SyncData.None marker and a record without a TestRail project
                // all mean not integrated; otherwise the answer is true only when some project
                // entry with a Ranorex side carries this Studio identifier.
                var syncData = dataStore.Load();
                if (syncData == null || syncData == SyncData.None || syncData.TestRailProject == null)
                {
                    return false;
                }
                return syncData.Projects.Any(p => p.Ranorex != null && p.Ranorex.StudioIdentifier == projectId);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "TestRail IsIntegrated() failed");
                // Any failure while loading or searching is logged and treated as not integrated.
                return false;
            }
        }

        public void Authenticate(Window owner)
        {
            testRailControls.StartAuthenticationDialog(owner);
        }
        
        public Uri GetBaseUri()
        {
            // Requires a stored integration: the chain is not guarded, so an absent project makes
            // this throw.
            return dataStore.Load().TestRailProject.BaseUri;
        }

        public void RemoveIntegration()
        {
            dataStore.Destroy();
        }

        public bool GetAutomaticSyncEnabled()
        {
            try
            {
                var syncData = dataStore.Load();
                // A null record or a failed load both report false, so callers never see an
                // exception from this getter.
                return syncData?.AutomaticSyncConfiguration ?? false;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to get automatic sync state");
                return false;
            }
        }

        public void SetAutomaticSyncEnabled(bool enabled)
        {
            try
            {
                var syncData = dataStore.Load();
                // The flag is only saved into an existing integration record; without one nothing
                // is written and only a warning is logged.
                if (syncData != null && syncData != SyncData.None)
                {
                    syncData.AutomaticSyncConfiguration = enabled;
                    dataStore.Save(syncData);
                }
                else
                {
                    logger.Warn("Cannot set automatic sync - no TestRail integration data found");
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to set automatic sync state");
                // Unlike the getter, failures are rethrown after logging, so callers learn the
                // setting was not stored.
                throw;
            }
        }

        private void EnsureAutoSyncErrorHandling()
        {
            lock (subscriptionLock)
            {
                if (!isSubscribedToAutoSyncEvents)
                {
                    Core.Synchronization.AutoSyncService.Instance.NetworkErrorOccurred += OnAutoSyncNetworkErrorStatic;
                    isSubscribedToAutoSyncEvents = true;
                    logger.Info("TestRail AutoSync network error notifications enabled");
                }
            }
        }
    }
}
