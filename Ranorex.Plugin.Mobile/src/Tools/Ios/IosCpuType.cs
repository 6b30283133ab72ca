namespace Ranorex.Plugin.Mobile.Tools.Ios
{
    /// <summary>
    /// CPU architectures of iOS devices and apps, oldest first.
    /// </summary>
    internal enum IosCpuType
    {
        UnknownOldest,
        Armv7,
        Armv7s,
        Arm64,
        UnknownNewest
    }
}
