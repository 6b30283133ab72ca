/*
 * Typed form of the TestRail YAML configuration, holding only its credentials section.
 */
namespace Ranorex.Integrations.TestRail.Core.Synchronization.Yaml
{
	internal sealed class TestRailYamlConfig
	{
		public TestRailYamlCredentials Credentials { get; set; }
	}
}
