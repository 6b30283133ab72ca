namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Whether an app is instrumented and re-signed, or only re-signed.
    /// </summary>
    internal enum InstrumentationMode
    {
        Instrument,
        Sign
    }
}
