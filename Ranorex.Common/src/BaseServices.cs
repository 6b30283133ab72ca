/*
 * Holds one default instance each of the file system, process and network services, created when a
 * BaseServices object is built; the private setters keep them fixed from outside.
 */
using Ranorex.Common.IO;
using Ranorex.Common.Network;
using Ranorex.Common.Process;

namespace Ranorex.Common
{
    internal sealed class BaseServices
    {
        public IFileSystemService FileSystem { get; private set; } = new FileSystemService(new FileService(), new DirectoryService());

        public IProcessService Process { get; private set; } = new ProcessService();

        public INetworkService Network { get; private set; } = new NetworkService();
    }
}
