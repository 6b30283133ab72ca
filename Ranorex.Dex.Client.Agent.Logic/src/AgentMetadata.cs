/*
 * Gathers facts about the agent's host into a string dictionary and caches them for validTime. The
 * facts are version, address, host name, OS bitness, installed Ranorex versions, storage used and
 * user name. Fetch holds a lock for its whole run and re-reads the data only when the cache has
 * expired. It recomputes the tag entry from the config on every call and returns a copy, so
 * callers can't change the cache. A failure while collecting is stored under the error key instead
 * of being thrown.
 */
using System;
using System.Collections.Generic;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Common.Time;
using Ranorex.Common.Network;
using System.Linq;
using Ranorex.Common.Extensions;

namespace Ranorex.Dex.Client.Agent.Logic
{
    internal sealed class AgentMetadata : IAgentMetadata
    {
        private readonly ITimeProvider time = BaseServices.TimeProvider;
        private readonly IDexSystemIO systemIO = BaseServices.SystemIO;
        private readonly INetworkService network = BaseServices.Network;
        private readonly Dictionary<string, string> metadata = [];

        private readonly IAgentConfig config;
        private readonly TimeSpan validTime;

        /// <summary>
        /// Starts at DateTime's default, so the first Fetch re-reads unless validTime exceeds the
        /// span since that minimum.
        /// </summary>
        private DateTime collectTime;
        private object accessLock = new();

        public AgentMetadata(TimeSpan validTime, IAgentConfig config)
        {
            this.validTime = validTime;
            this.config = config;
        }

        public Dictionary<string, string> Fetch()
        {
            lock(accessLock)
            {
                // Example with validTime 30 s and the last read at 12:00:00: a fetch at 12:00:20
                // uses the cache, while one at 12:00:31 reads again.
                if(time.UtcNow - collectTime > validTime)
                {
                    ReadMetadata();
                    // Set even when ReadMetadata stored an error, so a failed read is also kept
                    // for validTime.
                    collectTime = time.UtcNow;
                }

                // Runs outside the expiry check, so a change to config.Tags shows on the next
                // Fetch.
                UpdateTags();

                return new Dictionary<string, string>(metadata);
            }
        }

        /// <summary>
        /// Entries are written in order; an exception stops the rest, leaving earlier keys
        /// refreshed and later ones from the previous read.
        /// </summary>
        private void ReadMetadata()
        {
            try
            {
                // ToString(3) keeps major.minor.build, e.g. 5.2.1.
                metadata[MetadataKeys.VersionKey] = systemIO.GetExecutingAssemblyVersion().ToString(3);
                metadata[MetadataKeys.HostAddressKey] = network.HostAddress.ToString();
                metadata[MetadataKeys.HostnameKey] = network.HostName.ToString();
                metadata[MetadataKeys.Is64BitOSKey] = systemIO.Is64BitOperationgSystem.ToString();
                metadata[MetadataKeys.InstalledRanorexVersionsKey] = systemIO.InstalledRanorexVersions().ToSetString();
                metadata[MetadataKeys.StorageUsedKey] = GetStorageUsed();
                metadata[MetadataKeys.UserKey] = Environment.UserName;
            }
            catch(Exception e)
            {
                metadata[MetadataKeys.ErrorKey] = e.Message;
            }
        }

        private void UpdateTags()
        {
            // A null config or empty tag list removes the tag entry rather than sending an empty
            // value.
            if(config != null && config.Tags.Any())
            {
                metadata[MetadataKeys.TagsKey] = config.Tags.ToSetString();
            }
            else
            {
                metadata.Remove(MetadataKeys.TagsKey);
            }
        }

        private string GetStorageUsed()
        {
            // Bytes divided by 1024², e.g. 5,242,880 bytes gives "5.00 MB"; F2 uses the current
            // culture's decimal separator.
            var sizeInMB = systemIO.DirectorySizeInBytes(BaseServices.PathService.AppDataStore) / (1024f * 1024f);
            return $"{sizeInMB:F2} MB";
        }
    }
}
