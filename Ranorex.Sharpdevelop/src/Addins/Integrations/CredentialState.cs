using System;
using Ranorex.Common.CredentialManagement;
using ICSharpCode.Core;

namespace Ranorex.Addins.Integrations
{
	/// <summary>
	/// A evaluator to check if credentials are store and can be retrieved
	/// </summary>
	public sealed class CredentialState : IConditionEvaluator
	{
		private const string testRailUrlKey = "TestRailUrlHistory";

		#region IConditionEvaluator Implementation
		public bool IsValid(object owner, Condition condition)
		{
			var url = ICSharpCode.Core.PropertyService.Get<Uri>(testRailUrlKey, null);
			if (url == null) {
				return false;
			}

			// check whether user has stored the user credentials already
			using (var credential = new Credential()) {
				credential.Target = url.ToString();
				return credential.Exists();
			}
		}
		#endregion
	}
}
