/*
 * Usage search that can be limited to the current file and can leave out the definition.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class FindUsagesRequest : FileRequest
    {
        public bool OnlyThisFile { get; set; }
        public bool ExcludeDefinition { get; set; }
    }
}
