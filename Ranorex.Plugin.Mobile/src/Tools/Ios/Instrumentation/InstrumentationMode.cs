namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Whether an app is instrumented and re-signed, or only re-signed (flags: the instrumentation tests each step).
    /// </summary>
    [System.Flags]
    internal enum InstrumentationMode
    {
        Instrument = 1,
        Sign = 2
    }
}
