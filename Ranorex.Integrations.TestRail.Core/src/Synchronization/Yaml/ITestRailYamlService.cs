namespace Ranorex.Integrations.TestRail.Core.Synchronization.Yaml
{
	/// <summary>
	/// Reads the TestRail YAML configuration beside the project (or at a given path) and resolves its
	/// credential values.
	/// </summary>
	internal interface ITestRailYamlService
	{
		TestRailYamlConfig LoadYamlConfig();

		TestRailYamlConfig LoadYamlConfig(string yamlFilePath);

		string ResolveCredentialValue(string value, bool useEnvironmentVariables);
	}
}
