// Stand-in of the IDE host's resource service (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it): holds the string and image resource tables that add-ins register and looks names up in them, the last
// registered first.
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace ICSharpCode.Core
{
    public static class ResourceService
    {
        static readonly List<ResourceManager> strings = new List<ResourceManager>();
        static readonly List<ResourceManager> images = new List<ResourceManager>();

        /// <summary>The IDE's user-interface language code.</summary>
        public static string Language { get; set; } = "en";

        public static void RegisterStrings(string baseResourceName, Assembly assembly)
        {
            strings.Insert(0, new ResourceManager(baseResourceName, assembly));
        }

        public static void RegisterImages(string baseResourceName, Assembly assembly)
        {
            images.Insert(0, new ResourceManager(baseResourceName, assembly));
        }

        /// <summary>The image registered under the name, or null.</summary>
        public static object GetImageResource(string name)
        {
            foreach (var manager in images)
            {
                try
                {
                    var value = manager.GetObject(name);
                    if (value != null)
                    {
                        return value;
                    }
                }
                catch (MissingManifestResourceException)
                {
                }
            }
            return null;
        }

        public static string GetString(string name)
        {
            foreach (var manager in strings)
            {
                try
                {
                    var value = manager.GetString(name);
                    if (value != null)
                    {
                        return value;
                    }
                }
                catch (MissingManifestResourceException)
                {
                }
            }
            throw new ResourceNotFoundException(name);
        }
    }
}
