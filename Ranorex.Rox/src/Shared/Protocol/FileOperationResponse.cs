/*
 * Base response naming a file and the kind of modification made to it.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public abstract class FileOperationResponse : Response
    {
        public string FileName { get; set; }
        public FileModificationType ModificationType { get; set; }
    }
}
