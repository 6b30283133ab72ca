/*
 * Runs the minimum checks before any TestRail synchronization and returns the first failure as a
 * ValidationResult. The case fields are checked first for custom_automation_type, then a stored
 * project, if any, must appear in the TestRail project list. TestRail client errors become a login
 * failure carrying the server's error text, HttpRequestException becomes a connection error, and
 * other exceptions reach the caller.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Ranorex.Contracts.Integrations;
using Ranorex.Integrations.TestRail.Core.Resources;
using Ranorex.Integrations.TestRail.Core.RestApi;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
	/// <summary>
	/// Holds all checks that must at least pass to start any synchronization.
	/// </summary>
	internal class Prerequisites
	{
		/// <summary>
		/// Validates the data.
		/// </summary>
		public async Task<ValidationResult> Validate(
			ITestRailApiWrapper api,
			IDataStore<SyncData> store)
		{
			try
			{
				var dataAccess = new TestRailDataAccess(api, store);

				{// Automation type
					var fields = await api.GetCaseFieldsAsync();
					var hasAutomationTypeField = fields.Any(f => f.System_name == "custom_automation_type");
					if (hasAutomationTypeField == false)
					{
						return ValidationResult.Error(
							SyncServiceResources.ErrorNoAutomationTypeField,
							SyncServiceResources.ErrorNoAutomationTypeFieldDetailed
						);
					}
				}

				{// Project
					var syncData = store.Load();
					if (syncData.TestRailProject != null)
					{
						var projects = await dataAccess.GetProjectInfosAsync();
						// Projects are matched by Id; the stored name is used only in the error
						// text.
						var project = projects.FirstOrDefault(p => p.Id == syncData.TestRailProject.Id);
						if (project == null)
						{
							return ValidationResult.Error(
								SyncServiceResources.ErrorProjectNotFound,
								string.Format(SyncServiceResources.ErrorProjectNotFoundDetail1A, syncData.TestRailProject.Name)
							);
						}
					}
				}
			}
			catch (ClientException<Error> exc)
			{
				return ValidationResult.Error(
					SyncServiceResources.ErrorLoginFailed,
					exc.Result.Error1
				);
			}
			catch (HttpRequestException exc)
			{
				return ValidationResult.Error(
					SyncServiceResources.ErrorConnection,
					HttpExceptionToReadableMessage(exc)
				);
			}

			return ValidationResult.Ok;
		}

		private static string HttpExceptionToReadableMessage(HttpRequestException exc)
		{
			var msg = exc.Message;
			if (exc.InnerException != null)
			{
				// Example: "Connection failed" gets a colon and then the inner message on a new
				// line, while a message ending in "." gets no colon.
				if (char.IsPunctuation(msg.Last()) == false)
				{
					msg += ":";
				}
				msg += System.Environment.NewLine + exc.InnerException.Message;
			}
			return msg;
		}

		/// <summary>
		/// Each access returns a new, stateless instance.
		/// </summary>
		public static Prerequisites Default => new Prerequisites();
	}
}
