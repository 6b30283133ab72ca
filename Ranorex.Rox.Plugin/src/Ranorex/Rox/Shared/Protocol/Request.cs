/*
 * Abstract base for protocol request bodies, implementing OmniSharp's IRequest.
 */
using OmniSharp;

namespace Ranorex.Rox.Shared.Protocol
{
    public abstract class Request : IRequest
    {
        protected Request()
        {
        }
    }
}
