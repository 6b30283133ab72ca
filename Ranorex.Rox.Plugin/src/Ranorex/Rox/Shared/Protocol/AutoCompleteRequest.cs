/*
 * Completion request at a file position; documentation per result is off by default, and the other
 * three Want flags default to true.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public sealed class AutoCompleteRequest : FileRequest
    {
        public bool WantDocumentationForEveryCompletionResult { get; set; }
        public bool WantImportableTypes { get; set; } = true;
        public bool WantReturnType { get; set; } = true;
        public bool WantKind { get; set; } = true;

        public string WordToComplete { get; set; }
		public string TriggerCharacter { get; set; }
    }
}
