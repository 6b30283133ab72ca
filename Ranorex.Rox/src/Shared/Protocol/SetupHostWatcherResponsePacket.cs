/*
 * Response packet type whose Body is a SetupHostWatcherResponse.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class SetupHostWatcherResponsePacket : ResponsePacket<SetupHostWatcherResponse> { }
}
