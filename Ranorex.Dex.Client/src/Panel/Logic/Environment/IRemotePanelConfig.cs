/*
 * Remote panel settings: configured agent endpoints, the user-id format, the discovery timeout,
 * ports and the remote base address, observable for ConfigChange notifications.
 * ManageAgentsViewModel edits ConfiguredAgents in place and then calls Save.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Client.Panel.Logic.Environment
{
    public interface IRemotePanelConfig : IObservable<ConfigChange>
    {
        IList<NetworkEndpointInfo> ConfiguredAgents { get; }
        UserId.Type UserIdFormat { get; }

        TimeSpan DiscoveryTimeout { get; }
        Port ApiPort { get; }
        Port DiscoveryPort { get; }
        string RemoteBaseAddress { get; }

        void Load();
        void Save();
    }
}
