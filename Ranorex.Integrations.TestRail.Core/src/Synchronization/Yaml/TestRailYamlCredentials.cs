/*
 * Credential values from the TestRail YAML file, including whether values are resolved from
 * environment variables.
 */
namespace Ranorex.Integrations.TestRail.Core.Synchronization.Yaml
{
	internal sealed class TestRailYamlCredentials
	{
		public string Url { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public bool UseEnvironmentVariables { get; set; }
	}
}
