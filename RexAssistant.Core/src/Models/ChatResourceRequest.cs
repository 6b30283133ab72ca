/*
 * Plain holder for a requested path, a resource name and a MIME type.
 */
namespace RexAssistant.Core.Models
{
    public class ChatResourceRequest
    {
        public string RequestPath { get; set; }
        public string ResourceName { get; set; }
        public string MimeType { get; set; }
    }
}
