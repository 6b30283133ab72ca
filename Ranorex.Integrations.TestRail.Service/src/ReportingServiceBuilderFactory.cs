/*
 * Hands out a reporting builder only after checking that an integration is stored and the given
 * credentials pass the default prerequisites. It loads the sync data and sets the global
 * video-upload flag. It then creates an API wrapper for the stored project's base URI with the
 * username and password. Validation runs synchronously, and any result other than Ok becomes an
 * InvalidOperationException carrying the result's text.
 */
using Ranorex.Contracts.Integrations;
using Ranorex.Common.Validation;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.Synchronization;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using System;
using System.Security;

namespace Ranorex.Integrations.TestRail.Service
{
    internal class ReportingServiceBuilderFactory : IReportingServiceBuilderFactory
    {
        private readonly IDataStore<SyncData> syncDataStore;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportingServiceBuilderFactory"/> class.
        /// </summary>
        /// <param name="syncDataStore">The synchronization data store instance.</param>
        public ReportingServiceBuilderFactory(IDataStore<SyncData> syncDataStore)
        {
            this.syncDataStore = syncDataStore.CheckNotNull(nameof(syncDataStore));
        }

        /// <summary>
        /// Creates a new ReportingServiceBuilder.
        /// </summary>
        public IReportingServiceBuilder Create(string username, SecureString password, bool shouldUploadVideo, bool shouldUploadReport, bool shouldUploadScreenshots = false)
        {
            var syncData = syncDataStore.Load();

            if (syncData == SyncData.None)
            {
                throw new InvalidOperationException("No synchronization data found.");
            }

            // Static setting written before validation, so it stays changed even when Create later
            // throws.
            ReportParameters.ShouldUploadVideo = shouldUploadVideo;

            var apiWrapper = TestRailApiWrapper.Create(syncData.TestRailProject.BaseUri.ToString(), username, password);
            // Result blocks on the asynchronous check; an exception inside it arrives wrapped in
            // an AggregateException.
            var validationResult = Core.Synchronization.Prerequisites.Default.Validate(
                apiWrapper, syncDataStore).Result;
            if (validationResult != ValidationResult.Ok)
            {
                throw new InvalidOperationException(validationResult.ToString());
            }

            // Argument order matters: screenshots map to the builder's third parameter and the
            // report flag to its fourth.
            return new ReportingServiceBuilder(apiWrapper, syncDataStore, shouldUploadScreenshots, shouldUploadReport);
        }

    }
}
