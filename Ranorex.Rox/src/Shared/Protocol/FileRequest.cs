namespace Ranorex.Rox.Shared.Protocol
{
    /// <summary>
    /// A request about one file, with the editor's unsaved text of it when there is one.
    /// </summary>
    public class FileRequest : Request
    {
        public FileRequest()
        {
        }

        public FileRequest(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; set; }

        public string Buffer { get; set; }
    }
}
