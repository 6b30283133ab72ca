/*
 * Provides one shared key-value store for UI configuration, backed by the UI config file, whose
 * path is resolved (or the file created) the first time Instance is read.
 */
using Ranorex.Core.Utils.Xml;
using System.Security;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.Xml;
using Ranorex.Libs.IO;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Config
{
    internal static class UIConfig
    {
        private static readonly IRanorexPathService pathService = RanorexPathService.CreateDefault();
        private static IKeyValueStore uiConfigInstance = null;

        internal static IKeyValueStore Instance
        {
            get
            {
                // The store is created on first access and reused afterwards, so the file path is
                // resolved only at that point.
                if (uiConfigInstance == null)
                    uiConfigInstance = new KeyValueStore(new FileStringStore(pathService.GetExistingOrCreateFilePath(RanorexFile.RanorexUIConfig)), new IdentityDataWrapper());
                return uiConfigInstance;
            }
        }
    }
}
