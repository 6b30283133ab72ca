/*
 * Declares a single-method contract for obtaining an IDevToolsSession, matching the method
 * signature that IHost exposes publicly.
 */
using System.Collections.Generic;
using List = System.Collections.IList;

using Ranorex.Core.Repository;
using Ranorex.Core.Resolver;
using Ranorex.Core.Testing;
using Ranorex.Core.Remoting.Web;
using Ranorex.Core.Remoting;

namespace Ranorex.Core
{
    internal interface IGetDevToolsSession
    {
        IDevToolsSession GetDevToolsSession();
    }
}
