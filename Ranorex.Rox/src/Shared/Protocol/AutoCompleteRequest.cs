/*
 * Completion request for a word at a file position. Importable types, return types and kinds are
 * requested by default, while documentation for every result stays off unless set.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class AutoCompleteRequest : FileRequest
    {
        public string WordToComplete { get; set; }
        public bool WantImportableTypes { get; set; } = true;
        public bool WantReturnType { get; set; } = true;
        public bool WantKind { get; set; } = true;
        public bool WantDocumentationForEveryCompletionResult { get; set; }
        public string TriggerCharacter { get; set; }
    }
}
