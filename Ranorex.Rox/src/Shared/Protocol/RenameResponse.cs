/*
 * Rename result with an error message and per-file changes; Changes starts as an empty list rather
 * than null.
 */
using System.Collections.Generic;

namespace Ranorex.Rox.Shared.Protocol
{
    public class RenameResponse : FileOperationResponse
    {
        public string ErrorMessage { get; set; }

        public IEnumerable<ModifiedFileResponse> Changes { get; set; } = new List<ModifiedFileResponse>();
    }
}
