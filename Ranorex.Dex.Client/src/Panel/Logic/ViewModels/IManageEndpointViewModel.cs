/*
 * One endpoint entry: its NetworkEndpointInfo, display name and agent id, and whether it is in the
 * active list.
 */
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IManageEndpointViewModel
    {
        bool Added { get; set; }
        string DisplayName { get; }
        string AgentID { get; }
        NetworkEndpointInfo Endpoint { get; }
    }
}
