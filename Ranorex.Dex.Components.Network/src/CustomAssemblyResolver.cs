/*
 * Limits Web API controller lookup to the one assembly that holds InfoController, and
 * NetworkModuleFactory registers controllers in its container from the same list.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Web.Http.Dispatcher;

namespace Ranorex.Dex.Components.Network
{
    internal sealed class CustomAssemblyResolver : IAssembliesResolver
    {
        ICollection<Assembly> IAssembliesResolver.GetAssemblies()
        {
            return GetControllerAssemblies();
        }

        internal static IList<Assembly> GetControllerAssemblies()
        {
            return new List<Assembly>
            {
                typeof (InfoController).Assembly
            };
        }
    }
}
