// Stand-in for ADR_Library's Agent namespace (not served): the launcher imports it and uses none of its types.
namespace ADR_Library.Agent
{
    internal static class AgentNamespace
    {
    }
}
