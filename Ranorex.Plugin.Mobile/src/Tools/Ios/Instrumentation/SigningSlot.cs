namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// The special slots of a Mach-O code directory, by their slot numbers.
    /// </summary>
    internal enum SigningSlot
    {
        cdInfoSlot = 1,
        cdRequirementsSlot = 2,
        cdResourceDirSlot = 3,
        cdEntitlementSlot = 5,
        cdEntitlementDERSlot = 7
    }
}
