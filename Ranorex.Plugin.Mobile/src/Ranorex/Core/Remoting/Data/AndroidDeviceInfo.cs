namespace Ranorex.Core.Remoting.Data
{
    /// <summary>
    /// Describes an Android device.
    /// </summary>
    public class AndroidDeviceInfo : DeviceInfo
    {
        public int ApiLevel { get; set; }
    }
}
