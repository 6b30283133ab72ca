/*
 * Activity outcome codes 0 to 2, numbered separately from ResultStatusId.
 */
namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    internal static class RxActivityStatus
    {
        internal const int Success = 0;
        internal const int Failed = 1;
        internal const int Ignored = 2;
    }
}
