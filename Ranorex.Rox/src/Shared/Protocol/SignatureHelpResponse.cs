/*
 * Signature help result whose signatures start as an empty array, plus the active signature and
 * parameter indexes. DocumentationItem pairs a name with its documentation text.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class SignatureHelpResponse : Response
    {
        public SignatureHelpItem[] Signatures { get; set; } = new SignatureHelpItem[0];
        public int ActiveSignature { get; set; }
        public int ActiveParameter { get; set; }
    }

    public class DocumentationItem
    {
        public string Name { get; set; }
        public string Documentation { get; set; }
    }
}
