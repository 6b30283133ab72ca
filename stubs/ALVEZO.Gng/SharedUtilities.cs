// Stand-in for the video server SDK's shared setup utilities (not served): the media channels of a setup registry.
using System;
using System.Collections.Generic;
using ALVEZO.Gng.Wrapper.DBI;

namespace Gng.GSharedUtilitiesNET
{
    public class MediaChannelInfoStruct
    {
        public Guid MediaChannel { get; set; }
        public long GlobalNumber { get; set; }
    }

    public class GSetConfigurationObject
    {
        public GSetConfigurationObject(GngRegistry registry)
        {
            MediaChannels = new List<MediaChannelInfoStruct>();
            List<Guid> channels;
            registry.GetMediaChannels(out channels);
            foreach (var channel in channels)
            {
                long globalNumber, id;
                bool access;
                string name, description;
                registry.GetMediaChannelSettings(channel, out globalNumber, out id, out access, out name, out description);
                MediaChannels.Add(new MediaChannelInfoStruct { MediaChannel = channel, GlobalNumber = globalNumber });
            }
        }

        public List<MediaChannelInfoStruct> MediaChannels { get; }
    }
}
