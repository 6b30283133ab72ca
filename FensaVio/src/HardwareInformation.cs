/*
 * Defines the XML-serializable data shapes filled by Hardware.GetHardwareInformation.
 * HardwareInformation holds the single mainboard and BIOS records, lists for memory modules,
 * processors, graphics cards and monitors, and an explanatory legend. Under XmlSerializer defaults
 * each public property becomes an element and each list a wrapper element; a part left null by a
 * failed query is written without an element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FensaVio
{
    public class HardwareInformation
    {
        public MainboardInformation MainboardInformation { get; set; }

        public BiosInformation BiosInformation { get; set; }

        public List<MemoryInformation> MemoryInformation { get; set; }

        public List<CpuInformation> CPUType { get; set; }

        public List<GraficcardInformation> GraficcardInformation { get; set; }

        public List<MonitorInformation> MonitorInformation { get; set; }

        /// <summary>
        /// Serialized as a LegendHardwareInformation element with one HardwareDescription element
        /// per entry.
        /// </summary>
        [XmlArrayItem(ElementName = "HardwareDescription")]
        [XmlArray("LegendHardwareInformation")]
        public Legend[] Legend
        {
            get; set;
        }

        /// <summary>
        /// Builds a fresh array of 20 name and description pairs on each call, grouped in the order
        /// mainboard, BIOS, memory, CPU, monitor, graphics card. It does not read the collected
        /// values; Hardware stores the result in Legend.
        /// </summary>
        public Legend[] GetLegend()
        {
            return new List<Legend> {
                new Legend { Name = "Mainboard manufacturer", Description = "Manufacturer of the Mainboard"},
                new Legend { Name = "Mainboard model", Description = "Model of the Mainboard" },
                new Legend { Name = "Mainboard type", Description = "Type of the Mainboard" },
                new Legend { Name = "Mainboard version", Description = "Version of the Mainboard" },
                new Legend { Name = "Mainboard serialnumber", Description = "Serialnumber of the Mainboard" },
                new Legend { Name = "Bios manufacturer", Description = "Manufacturer of the Bios" },
                new Legend { Name = "Bios version", Description = "Version of Bios" },
                new Legend { Name = "Bios Chip version", Description = "Version of chip" },
                new Legend { Name = "Bios Serialnumber", Description = "Serialnumber if available" },
                new Legend { Name = "Memory Manufacturer", Description = "Manufacturer of the Memory" },
                new Legend { Name = "Memory Capacity", Description = "Capacity of the memory in Byte" },
                new Legend { Name = "Memory Serialnumber", Description = "Serialnumber of the memory" },
                new Legend { Name = "CPU type", Description = "Type of the CPU" },
                new Legend { Name = "Monitor name", Description = "Name of the attached monitor" },
                new Legend { Name = "Monitor start coordinates", Description = "Start coordinates of the attached monitor" },
                new Legend { Name = "Monitor resolution", Description = "Resolution of the attached Monitor" },
                new Legend { Name = "Monitor is primary screen", Description = "Explains if this monitor is primary screen" },
                new Legend { Name = "Graphiccard Manufacturer", Description = "Manufacturer of the installed Graphic card" },
                new Legend { Name = "Graphiccard Device", Description = "Type of the Graphic card" },
                new Legend { Name = "Graphiccard DriverVersion", Description = "Driver version of the Graphic card" },
            }.ToArray();
        }
    }

    /// <summary>
    /// Filled by Hardware from Win32_BaseBoard; each value carries its WMI property name as a
    /// prefix.
    /// </summary>
    public class MainboardInformation
    {
        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string Product { get; set; }

        public string Version { get; set; }

        public string SerialNumber { get; set; }
    }

    /// <summary>
    /// Filled from Win32_BIOS; BiosVersion holds SMBIOSBIOSVersion and Version holds the WMI
    /// Version property.
    /// </summary>
    public class BiosInformation
    {
        public string Manufacturer { get; set; }

        public string BiosVersion { get; set; }
        
        public string Version { get; set; }
        
        public string Serialnumber { get; set; }
    }

    public class MemoryInformation
    {
        public string Manufactorer { get; set; }

        /// <summary>
        /// Size in bytes, as the legend entry "Memory Capacity" states.
        /// </summary>
        public long Capacity { get; set; }

        public string SerialNumber { get; set; }

    }

    public class CpuInformation
    {
        public string Name { get; set; }

    }

    /// <summary>
    /// All values are text: rectangles in Rectangle.ToString form and the primary flag as "True" or
    /// "False".
    /// </summary>
    public class MonitorInformation
    {
        public string DeviceName { get; set; }

        public string Bounds { get; set; }

        public string WorkingArea { get; set; }

        public string PrimaryScreen { get; set; }
    }

    /// <summary>
    /// Device holds the WMI Description and Manufacturer holds AdapterCompatibility of a
    /// Win32_VideoController row.
    /// </summary>
    public class GraficcardInformation
    {
        public string Device { get; set; }

        public string Manufacturer { get; set; }

        public string DriverVersion { get; set; }
    }

}
