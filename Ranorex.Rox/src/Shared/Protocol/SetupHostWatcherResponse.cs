/*
 * Response carrying a single message string, set at construction.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class SetupHostWatcherResponse : Response
    {
        public string Message { get; set; }

        public SetupHostWatcherResponse(string message)
        {
            Message = message;
        }
    }
}
