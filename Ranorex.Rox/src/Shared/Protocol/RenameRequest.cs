/*
 * Rename request carrying the new name; ApplyTextChanges defaults to true, while WantsTextChanges
 * defaults to false.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class RenameRequest : FileRequest
    {
        public bool WantsTextChanges { get; set; }
        public string RenameTo { get; set; }
        public bool ApplyTextChanges { get; set; } = true;
    }
}
