// Stand-in for the code-intelligence host's buffer manager (not served): the host adds a transient document for a
// buffer that no project holds; this host adds none.
using Microsoft.CodeAnalysis;

namespace OmniSharp
{
    public class BufferManager
    {
        public bool IsTransientDocument(DocumentId documentId)
        {
            return false;
        }
    }
}
