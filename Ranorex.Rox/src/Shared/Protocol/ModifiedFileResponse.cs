/*
 * Result for one modified file, carrying the new buffer text and the line-span text changes.
 */
using System.Collections.Generic;

namespace Ranorex.Rox.Shared.Protocol
{
    public class ModifiedFileResponse : FileOperationResponse
    {
        public string Buffer { get; set; }
        public IEnumerable<LinePositionSpanTextChange> Changes { get; set; }
    }
}
