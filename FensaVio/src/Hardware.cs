/*
 * Collects a hardware snapshot of the test machine into a HardwareInformation object. It reads the
 * mainboard, BIOS, processor, memory and video controllers through WMI queries and monitors
 * through Screen.AllScreens. Each private getter catches its own failure, reports it and returns
 * null for its part, so one failed query leaves the rest of the snapshot filled.
 * GetHardwareInformation calls them in turn and finally attaches the legend produced by
 * HardwareInformation.GetLegend.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace FensaVio
{
    public class Hardware
    {
        #region Fields

        private bool _ActivateRanorexOutput = true;

        #endregion

        #region Properties

        public bool ActivateRanorexOutput
        {
            get { return _ActivateRanorexOutput; }
            set { _ActivateRanorexOutput = value; }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Fills the given object or a new one when null, overwriting every part on each call, and
        /// returns that same object. Any part may be null if its query failed.
        /// </summary>
        public HardwareInformation GetHardwareInformation(HardwareInformation hardwareInformation)
        {

            

            if (hardwareInformation==null)
            {
                hardwareInformation=new HardwareInformation();    
            }

            hardwareInformation.MainboardInformation=GetMainboardInformation();

            hardwareInformation.BiosInformation=GetBiosInformation();

            hardwareInformation.CPUType=GetCpuInformation();

            hardwareInformation.MonitorInformation=GetMonitorInformation();

            hardwareInformation.GraficcardInformation=GetGraficcardInformation();

            hardwareInformation.MemoryInformation=GetMemoryInformation();
            hardwareInformation.Legend=hardwareInformation.GetLegend();

            return hardwareInformation;
        }

        private MainboardInformation GetMainboardInformation()
        {
            MainboardInformation mainboardInfo=new MainboardInformation();

            try
            {
                using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard"))
                {
                    foreach (ManagementObject management in search.Get())
                    {
                        // Each value is stored with its WMI property name as a text prefix, and
                        // string.Format turns a null property into empty text instead of throwing.
                        // The loop overwrites the fields on every row, so with several
                        // Win32_BaseBoard rows the last one wins.
                        mainboardInfo.Manufacturer = string.Format("Manufacturer='{0}'", management["Manufacturer"]);
                        mainboardInfo.Model = string.Format("Model='{0}", management["Model"]);
                        mainboardInfo.Product = string.Format("Product='{0}", management["Product"]);
                        mainboardInfo.Version = string.Format("Version='{0}", management["Version"]);
                        mainboardInfo.SerialNumber = string.Format("SerialNumber='{0}", management["SerialNumber"]);

                    }
                }
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("Unable to get Mainbord informations. " + ex.Message);
                mainboardInfo = null;
            }
            return mainboardInfo;
        }

        private BiosInformation GetBiosInformation()
        {
            BiosInformation biosInfo = new BiosInformation();

            try
            {
                using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS"))
                {
                    foreach (ManagementObject management in search.Get())
                    {
                        // Unlike the mainboard values these are plain strings. ToString on a null
                        // WMI property throws, which sends the whole BIOS part to null through the
                        // catch. With several rows the last one wins.
                        biosInfo.Manufacturer = management["Manufacturer"].ToString();

                        // BiosVersion comes from SMBIOSBIOSVersion, while Version takes the
                        // separate WMI Version property.
                        biosInfo.BiosVersion= management["SMBIOSBIOSVersion"].ToString();
                        biosInfo.Version= management["Version"].ToString();
                        biosInfo.Serialnumber= management["SerialNumber"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("Unable to get Bios informations. " + ex.Message);
                biosInfo = null;
            }

            return biosInfo;
        }

        private List<CpuInformation> GetCpuInformation()
        {
            List<CpuInformation> cpuInfo = new List<CpuInformation>();

            try
            {
                using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_Processor"))
                {
                    foreach (ManagementObject management in search.Get())
                    {
                        // One entry per Win32_Processor instance, holding only its Name.
                        CpuInformation cpu = new CpuInformation();
                        cpu.Name= management["Name"].ToString();
                            cpuInfo.Add(cpu);
                    }
                }
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("Unable to get CPU informations. " + ex.Message);
                cpuInfo = null;
            }

            return cpuInfo;
        }

        private List<MemoryInformation> GetMemoryInformation()
        {
            List<MemoryInformation> memoryInformationList = new List<MemoryInformation>();

            try
            {
                using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMemory"))
                {
                    foreach (ManagementObject management in search.Get())
                    {
                        string memoryInfo = string.Format("Capacity: '{0}'MB,Manufacturer: '{1}',SerialNumber: '{2}' ", (Convert.ToInt64(management["Capacity"]) / (1024 * 1024)), management["Manufacturer"], management["SerialNumber"]);

                        // Capacity is kept in bytes as returned by WMI. A null Manufacturer or
                        // SerialNumber makes ToString throw, and the catch then replaces the whole
                        // list with null.
                        MemoryInformation memoryInformation=new MemoryInformation
                        {
                            Capacity=Convert.ToInt64(management["Capacity"]),
                            Manufactorer=management["Manufacturer"].ToString(),
                            SerialNumber=management["SerialNumber"].ToString(),
                        };
                        memoryInformationList.Add(memoryInformation);
                    }
                }
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("Unable to get Memory informations. " + ex.Message);
                memoryInformationList = null;
            }

            return memoryInformationList;
        }

        private List<MonitorInformation> GetMonitorInformation()
        {
            List<MonitorInformation> monitorInformationList = new List<MonitorInformation>();

            try
            {
                foreach (Screen screen in Screen.AllScreens)
                {
                    MonitorInformation monit=new MonitorInformation();

                    // Bounds and WorkingArea are stored as Rectangle.ToString text such as
                    // "{X=0,Y=0,Width=1920,Height=1080}", and PrimaryScreen as "True" or "False".
                    monit.DeviceName=screen.DeviceName;
                    monit.Bounds=screen.Bounds.ToString();
                    monit.WorkingArea=screen.WorkingArea.ToString();
                    monit.PrimaryScreen=screen.Primary.ToString();

                    monitorInformationList.Add(monit);
                }
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("Unable to get Monitor informations. " + ex.Message);
                monitorInformationList = null;
            }

            return monitorInformationList;
        }

        private List<GraficcardInformation> GetGraficcardInformation()
        {
            List<GraficcardInformation> graficcardInformationList = new List<GraficcardInformation>();

            try
            {
                using (ManagementObjectSearcher search = new ManagementObjectSearcher("Select * from Win32_VideoController"))
                {
                    foreach (ManagementObject management in search.Get())
                    {
                        string graphicInfo = string.Format("Device='{0}',Manufacturer='{1}',DriverVersion='{2}' ", management["Description"], management["AdapterCompatibility"], management["DriverVersion"]);

                        GraficcardInformation graficcardInformation=new GraficcardInformation();

                        // Device takes the WMI Description and Manufacturer takes
                        // AdapterCompatibility; a null in any of the three fails the whole list.
                        graficcardInformation.Device= management["Description"].ToString();
                        graficcardInformation.Manufacturer= management["AdapterCompatibility"].ToString();
                        graficcardInformation.DriverVersion= management["DriverVersion"].ToString();

                        graficcardInformationList.Add(graficcardInformation);
                    }
                }
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("Unable to get Graphic card informations. " + ex.Message);
                graficcardInformationList = null;
            }

            return graficcardInformationList;
        }
        #endregion



    /// <summary>
    /// Serialized as a LegendTestSpecification element with one Item element per entry.
    /// </summary>
    [XmlArrayItem(ElementName = "Item")]
    [XmlArray("LegendTestSpecification")]
    public Legend[] Legend
    {
        get; set;
    }
}
}
