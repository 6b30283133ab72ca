/*
 * Reports liveness: null, a false ping, or any exception while waiting on the ping's Result all
 * give false.
 */
namespace Ranorex.Core.Contracts
{
    internal static class IPingableExtensions
    {
        public static bool IsAlive(this IPingable pingable)
        {
            if (pingable == null)
                return false;

            try
            {
                return pingable.Ping().Result;
            } catch
            {
                return false;
            }
        }
    }
}
