/*
 * Declares how a network module is started from a NetworkModuleConfiguration and handed the local
 * agent. It also declares the async file listing and transfer contract that IFileStorage and
 * IAgentNetworkApi share.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ranorex.Dex.Components
{
    public interface INetworkModuleFactory
    {
        Task<IDisposable> StartAsync(NetworkModuleConfiguration configuration);
        void RegisterCurrentAgent(IAgentControllerApi agent);
    }

    public interface IRemoteFileStorage
    {
        Task<List<string>> GetAvailableFilesAsync();

        /// <summary>
        /// Transfer progress is reported through an int callback.
        /// </summary>
        Task DownloadFileAsync(Ranorex.Common.Types.AbsoluteFilePath destination, string fileId, Action<int> progressCallback);
        
        Task<string> UploadFileAsync(Ranorex.Common.Types.AbsoluteFilePath source, Action<int> progressCallback);
    }
}
