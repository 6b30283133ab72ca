/*
 * File request for the named file, whose FromDisk flag the constructor sets to true.
 */
namespace Ranorex.Rox.Shared.Protocol
{
    public class UpdateBufferRequest : FileRequest
    {
        public bool FromDisk { get; set; }

        public UpdateBufferRequest(string fileName)
        {
            FromDisk = true;
            FileName = fileName;
        }
    }
}
