namespace Ranorex.Plugin.Mobile.Tools.Ios
{
    /// <summary>
    /// The device families of an app's or device's UIDeviceFamily list, by their numbers.
    /// </summary>
    internal enum UiDeviceFamily
    {
        iPhone = 1,
        iPad = 2,
        AppleTV = 3,
        AppleWatch = 4
    }
}
