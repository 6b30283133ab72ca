/*
 * Empty base class for protocol response bodies.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class Response
    {
    }
}
