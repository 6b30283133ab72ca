namespace Ranorex.Core.Remoting.Data
{
    /// <summary>
    /// Describes the hardware and system of a mobile device.
    /// </summary>
    public class DeviceInfo
    {
        public string Model { get; set; }

        public string OsVersion { get; set; }
    }
}
