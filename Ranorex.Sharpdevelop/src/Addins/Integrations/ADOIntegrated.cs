/*
 * Reports the ADO integration as active only when a server value is stored in the property service
 * and the credentials service holds stored credentials for that server; any exception counts as
 * inactive.
 */
using ICSharpCode.Core;

namespace Ranorex.Addins.Integrations
{
	using Ranorex.Contracts.Credential;
	using Ranorex.Integrations.ADO.DataStore;
	using Ranorex.Libs;
	using Ranorex.Libs.LightInject;

	/// <summary>
	/// Proxy to detect if ADO integration is active
	/// </summary>
	public sealed class ADOIntegrated : IConditionEvaluator
	{
		#region IConditionEvaluator implementation
		public bool IsValid(
			object owner,
			Condition condition)
		{
			try {
				var adoServer = ICSharpCode.Core.PropertyService.Get<string>(AdoDataStore.AdoPropertyName, null);
				if (!string.IsNullOrEmpty(adoServer)) {
					var credetials = Services.Locator.GetInstance<ICredentialsService>().GetStoredCredentials(adoServer);
					// A result without a value means no credentials are stored for this server, so
					// the condition fails.
					return credetials.HasValue;
				}

				return false;
			} catch { return false; }
		}
		#endregion
	}
}
