/*
 * Signature help request that adds no fields to FileRequest.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class SignatureHelpRequest : FileRequest
    {
    }
}
