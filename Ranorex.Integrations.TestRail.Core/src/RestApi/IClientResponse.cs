/*
 * Marks response types that can serialize to JSON; WithBusyRetry results must implement it.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    internal interface IClientResponse
    {
        string ToJson();
    }
}
