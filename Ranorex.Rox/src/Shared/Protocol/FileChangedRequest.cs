/*
 * File request naming the file that changed together with the kind of change.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class FileChangedRequest : FileRequest
    {
        public FileChangeType ChangeType { get; set; }

        public FileChangedRequest(string fileName) : base(fileName)
        {
        }
    }
}
