using System.Collections.Generic;
using System.Xml.Serialization;

namespace FensaVio
{
    /// <summary>
    /// This class contains different pieces of Device information
    /// </summary>
    public class DeviceInformation
    {
        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get; set; }
        /// <summary>
        /// Gets or sets the g sim version.
        /// </summary>
        /// <value>
        /// The g sim version.
        /// </value>
        public string GSimVersion { get; set; }
        /// <summary>
        /// Gets or sets the g core version.
        /// </summary>
        /// <value>
        /// The g core version.
        /// </value>
        public string GCoreVersion { get; set; }
        /// <summary>
        /// Gets or sets the version of the GSC.
        /// </summary>
        /// <value>
        /// The version of the GSC.
        /// </value>
        public string GSCVersion { get; set; }
        /// <summary>
        /// Gets or sets the version ofthe ge vi soft.
        /// </summary>
        /// <value>
        /// The version ofthe ge vi soft.
        /// </value>
        public string GeViSoftVersion { get; set; }
        /// <summary>
        /// Gets or sets the dot net version.
        /// </summary>
        /// <value>
        /// The dot net version.
        /// </value>
        public string DotNetVersion { get; set; }
        /// <summary>
        /// Gets or sets the os information.
        /// </summary>
        /// <value>
        /// The os information.
        /// </value>
        public OSInformation OSInformation { get; set; }
        /// <summary>
        /// Gets or sets the hardware information.
        /// </summary>
        /// <value>
        /// The hardware information.
        /// </value>
        public HardwareInformation HardwareInformation { get; set; }
        /// <summary>
        /// Gets or sets the legend.
        /// </summary>
        /// <value>
        /// The legend.
        /// </value>
        [XmlArrayItem(ElementName = "DeviceDescription")]
        [XmlArray("LegendDeviceInformation")]
        public Legend[] Legend { get; set; }

        /// <summary>
        /// Gets the legend.
        /// </summary>
        /// <returns></returns>
        public Legend[] GetLegend()
        {
            // Each call returns a new array of six entries, one per version field. There are no
            // entries for the OS and hardware parts, which carry legends of their own.
            return new List<Legend>()
            {
                new Legend(){Name="Device name", Description="Name of the SUT"},
                new Legend(){Name="GSim version", Description="Version of installed GSim"},
                new Legend(){Name="GCore version", Description="Version of installed GCore"},
                new Legend(){Name="GSC version", Description="Version of installed GeViScope"},
                new Legend(){Name="GeViSoft version", Description="Version of installed GeViSoft"},
                new Legend(){Name="dotNET version", Description="Version of installed dotNET"},
            }.ToArray();
        }
    }
}
