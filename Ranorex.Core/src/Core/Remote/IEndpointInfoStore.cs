/*
 * Keeps endpoint infos per EndpointGroup; adding needs a group, while Remove and Update take only
 * the info.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Remote
{
    internal interface IEndpointInfoStore
    {
        IDictionary<EndpointGroup, IEnumerable<IEndpointInfo>> GetAll();
        IEnumerable<IEndpointInfo> Get(EndpointGroup group);
        void Add(EndpointGroup group, IEndpointInfo info);
        void Remove(IEndpointInfo info);
        void Update(IEndpointInfo info);
    }
}
