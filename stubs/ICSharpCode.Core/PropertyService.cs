// Stand-in of the IDE host's property service (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it): the IDE's settings by key, held for the host's run; a value read with a default keeps that default.
using System.Collections.Generic;

namespace ICSharpCode.Core
{
    public static class PropertyService
    {
        static readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public static T Get<T>(string property, T defaultValue)
        {
            lock (properties)
            {
                if (properties.TryGetValue(property, out var value) && value is T typed)
                {
                    return typed;
                }
                properties[property] = defaultValue;
                return defaultValue;
            }
        }

        public static void Set<T>(string property, T value)
        {
            lock (properties)
            {
                properties[property] = value;
            }
        }
    }
}
