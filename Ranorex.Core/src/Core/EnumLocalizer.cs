using System;
using System.Collections.Generic;
using System.Resources;

namespace Ranorex.Core
{
    /// <summary>
    /// Gives the localized caption of an enum value, read as "&lt;EnumType&gt;_&lt;Value&gt;" from the resources
    /// that plug-ins add; the value's name where none holds it.
    /// </summary>
    public static class EnumLocalizer
    {
        private static readonly List<ResourceManager> resources = new List<ResourceManager>();

        public static void AddLocalizationResource(ResourceManager resourceManager)
        {
            lock (resources)
            {
                if (resourceManager != null && !resources.Contains(resourceManager))
                    resources.Add(resourceManager);
            }
        }

        public static string GetCaption(Enum value)
        {
            var key = value.GetType().Name + "_" + value;
            lock (resources)
            {
                foreach (var resourceManager in resources)
                {
                    var caption = resourceManager.GetString(key);
                    if (caption != null)
                        return caption;
                }
            }
            return value.ToString();
        }
    }
}
