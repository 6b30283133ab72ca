using Ranorex.Contracts.Credential;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
using Ranorex.Integrations.TestRail.Core.Synchronization.Yaml;
using NLog;
using static Ranorex.Common.Validation.GenericValidationExtensions;
using static Ranorex.Common.Validation.EnumerableValidationExtensions;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
	/// <summary>
	/// Creates a TestRail synchronization logic.
	/// </summary>
	internal sealed class SynchronizationLogicFactory : ISynchronizationLogicFactory
	{
	    /// <summary>
	    /// Logger for SynchronizationLogicFactory.
	    /// </summary>
	    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Static, so a custom path applies to every factory and to AutoSyncService until reset
		/// with null or whitespace.
		/// </summary>
		private static string customYamlFilePath;
		private readonly IIntegrationStudioService studioService;

		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronizationLogicFactory"/> class.
		/// </summary>
		/// <param name="studioService">The studio service.</param>
		public SynchronizationLogicFactory(IIntegrationStudioService studioService)
		{
			this.studioService = studioService;
		}

		/// <summary>
		/// Sets a custom YAML file path for loading TestRail configuration.
		/// </summary>
		/// <param name="yamlFilePath">Path to the custom YAML configuration file, or null to use default.</param>
		public static void SetCustomYamlFilePath(string yamlFilePath)
		{
			customYamlFilePath = yamlFilePath;
		}

		/// <summary>
		/// Loads credentials from YAML configuration file if available.
		/// </summary>
		/// <returns>Credentials from YAML file, or null if not available or not configured.</returns>
		public static Credentials LoadCredentialsFromYaml()
		{
			try
			{
				var yamlService = Libs.Services.Locator.GetInstance<ITestRailYamlService>();
				
				var yamlConfig = string.IsNullOrWhiteSpace(customYamlFilePath) 
					? yamlService.LoadYamlConfig() 
					: yamlService.LoadYamlConfig(customYamlFilePath);
					
				// A null result means no YAML file or no credentials section; the caller then
				// falls back to stored credentials.
				if (yamlConfig?.Credentials == null)
				{
					return null;
				}

				var creds = yamlConfig.Credentials;
				var useEnvironmentVariables = creds.UseEnvironmentVariables;
				
				var url = yamlService.ResolveCredentialValue(creds.Url, useEnvironmentVariables);
				var username = yamlService.ResolveCredentialValue(creds.Username, useEnvironmentVariables);
				var password = yamlService.ResolveCredentialValue(creds.Password, useEnvironmentVariables);

				// URL and username are required; a missing password becomes empty, so
				// password-less YAML credentials are still returned.
				if (string.IsNullOrWhiteSpace(url) || string.IsNullOrWhiteSpace(username))
				{
					return null;
				}

				return new Credentials(username, password ?? string.Empty, url);
			}
			catch (System.Exception ex)
			{
				// Any failure, including a missing ITestRailYamlService, is logged and reported as
				// "no credentials" so the fallback is used.
				logger.Error(ex, "Failed to load credentials from YAML configuration");
				return null;
			}
		}

		/// <summary>
		/// Creates a synchronization logic instance.
		/// </summary>
		/// <param name="credentials">A set of credentials required to log into TestRail.</param>
		/// <returns>A synchronization logic.</returns>
		public ISynchronizationService CreateSynchronization(Credentials credentials)
		{
			CheckCredentials(credentials);

			// Two separate API wrappers are created, one for the service and one inside the data
			// access object.
			var api = TestRailApiWrapper.Create(
				credentials.Target,
				credentials.Username,
				credentials.Password);
		
			var dataAccess = CreateTestRailDataAccess(credentials);
			return new SynchronizationService(api, studioService, dataAccess);
		}

		public ITestRailDataAccess CreateTestRailDataAccess(Credentials credentials)
		{
			var api = TestRailApiWrapper.Create(
				credentials.Target,
				credentials.Username,
				credentials.Password);

			var dataStore = Libs.Services.Locator.GetInstance<IDataStore<SyncData>>();
			return new TestRailDataAccess(api, dataStore);
		}

		private void CheckCredentials(Credentials credentials)
		{
			// An empty password is allowed; only null is rejected, while the target must be
			// non-empty.
			credentials.CheckNotNull(nameof(credentials));
			credentials.Username.CheckNotNull(nameof(credentials.Username));
			credentials.Password.CheckNotNull(nameof(credentials.Password));
			credentials.Target.CheckNotNull(nameof(credentials.Target));
			credentials.Target.CheckNotEmpty(nameof(credentials.Target));
		}
	}
}
