namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Callback for PostProcessHooks.
    /// </summary>
    /// <param name="state">The state of the HookEvent</param>
    public delegate void PostProcessHandler(PostProcessState state);
}
