namespace Ranorex.Core.Remoting.Data
{
    /// <summary>
    /// Describes an iOS device.
    /// </summary>
    public class IosDeviceInfo : DeviceInfo
    {
        public string DeviceFamily { get; set; }
    }
}
