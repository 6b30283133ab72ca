using System.Collections.Generic;
using System.Xml.Serialization;

namespace FensaVio
{
    /// <summary>
    /// This class contains different pieces of OS system information
    /// </summary>
    public class OSInformation
    {
        /// <summary>
        /// Gets or sets the name of the os.
        /// </summary>
        /// <value>
        /// The name of the os.
        /// </value>
        public string OSName { get; set; }
        /// <summary>
        /// Gets or sets the os service pack.
        /// </summary>
        /// <value>
        /// The os service pack.
        /// </value>
        public string OSServicePack { get; set; }
        /// <summary>
        /// Gets or sets the os architecture.
        /// </summary>
        /// <value>
        /// The os architecture.
        /// </value>
        public string OSArchitecture { get; set; }
        /// <summary>
        /// Gets or sets the os version.
        /// </summary>
        /// <value>
        /// The os version.
        /// </value>
        public string OSVersion { get; set; }
        /// <summary>
        /// Gets or sets the legend.
        /// </summary>
        /// <value>
        /// The legend.
        /// </value>
        [XmlArrayItem(ElementName ="SoftwareDescription")]
        [XmlArray("LegendSoftwareInformation")]
        public Legend[] Legend { get; set; }

        /// <summary>
        /// Gets the legend.
        /// </summary>
        /// <returns></returns>
        public Legend[] GetLegend()
        {
            // A new four-entry array is built on each call, in the same order as the four OS
            // properties above.
            return new List<Legend>()
            {
                new Legend(){Name="OS name", Description="Installed Operating System"},
                new Legend(){Name="OS service pack", Description="Installed Service Pack version"},
                new Legend(){Name="OS architecture", Description="Architecture of the installed Operating System"},
                new Legend(){Name="OS version", Description="Version of the installed OperatingSystem"},
            }.ToArray();
        }
    }
}
