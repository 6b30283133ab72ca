/*
 * Request body carrying a host process id, set at construction.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class SetupHostWatcherRequestBody: Request
    {
        public int HostPid { get; set; }

        public SetupHostWatcherRequestBody(int hostPid)
        {
            HostPid = hostPid;
        }
    }
}
