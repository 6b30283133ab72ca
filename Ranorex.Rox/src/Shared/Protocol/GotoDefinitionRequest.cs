/*
 * Definition lookup request whose Timeout value defaults to 2000 unless set.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class GotoDefinitionRequest : FileRequest
    {
        public int Timeout { get; set; } = 2000;
    }
}
