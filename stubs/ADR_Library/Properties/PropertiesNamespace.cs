// Stand-in for ADR_Library's Properties namespace (not served): the launcher imports it and uses none of its types.
namespace ADR_Library.Properties
{
    internal static class PropertiesNamespace
    {
    }
}
