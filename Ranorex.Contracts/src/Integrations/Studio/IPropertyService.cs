/*
 * Reads and writes typed values by property name, and Get takes the default value to use.
 */
namespace Ranorex.Contracts.Integrations.Studio
{
	interface IPropertyService
	{
		T Get<T>(string property, T defaultValue);
		void Set<T>(string property, T value);
	}
}
