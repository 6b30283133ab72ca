namespace Ranorex.Controls.Instrumentation.Interfaces
{
    /// <summary>
    /// Installs or removes the browser extensions chosen in the instrumentation wizard.
    /// </summary>
    public interface IBrowsersInstrumentationService
    {
        void RunInstrumentation();
    }
}
