/*
 * Exposes the IDE's global property store through the IPropertyService contract. Reads with
 * defaults and writes pass straight to ICSharpCode.Core.PropertyService.
 */
using Ranorex.Contracts.Integrations.Studio;

namespace Ranorex.Addins.Integrations
{
    internal sealed class PropertyService : IPropertyService
    {
        public T Get<T>(string property, T defaultValue)
        {
            return ICSharpCode.Core.PropertyService.Get(property, defaultValue);
        }

        public void Set<T>(string property, T value)
        {
            ICSharpCode.Core.PropertyService.Set(property, value);
        }
    }
}
