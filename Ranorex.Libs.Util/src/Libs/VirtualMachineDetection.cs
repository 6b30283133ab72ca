/*
 * Works out once, when the type is initialized, whether the process runs inside a virtual machine
 * by querying WMI's Win32_ComputerSystem class, and caches the vendor name or null in a static
 * field. Any exception from the query is logged through NLog and read as no virtual machine, so
 * callers only ever see a name or null.
 */
using System;
using System.Management;
using NLog;

namespace Ranorex.Libs
{
    internal static class VirtualMachineDetection
    {
        public static readonly string VirtualMachineManufacturer = GetVirtualMachineManufacturer();

        public static bool IsRunningOnVirtualMachine()
        {
            return VirtualMachineManufacturer != null;
        }
        
        /// <summary>
        /// Returns on the first item that matches, in this order: a Model of exactly VirtualBox; a
        /// Microsoft Corporation manufacturer with VIRTUAL in the model; a manufacturer containing
        /// vmware; a manufacturer equal to xen. A missing Model or Manufacturer makes ToString
        /// throw, and the caller catches that.
        /// </summary>
        private static string GetVirtualMachineManufacturerThrowingException() // Not sure if there is a more reliable method to find this out.
        {
            using (var searcher = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            {
                using (var items = searcher.Get())
                {
                    foreach (var item in items)
                    {
                        if (item["Model"].ToString() == "VirtualBox")
                        {
                            return "Oracle";
                        }

                        string manufacturer = item["Manufacturer"].ToString().ToLower();
                        if ((manufacturer == "microsoft corporation") && item["Model"].ToString().ToUpperInvariant().Contains("VIRTUAL"))
                        {
                            return "Microsoft";
                        }
                        else if (manufacturer.Contains("vmware"))
                        {
                            return "VMware";
                        }
                        else if (manufacturer == "xen")
                        {
                            return "Xen";
                        }
                    }
                }
            }
            return null;
        }

        private static string GetVirtualMachineManufacturer()
        {
            try
            {
                return GetVirtualMachineManufacturerThrowingException();
            }
            catch (Exception ex)
            {
                NLog.LogManager.GetCurrentClassLogger().Error("Exception thrown in GetVirtualMachineManufacturer: " + ex);
                return null;
            }
        }
    }
}
