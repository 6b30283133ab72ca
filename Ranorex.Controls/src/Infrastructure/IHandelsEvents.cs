namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// Wires and unwires its event handlers.
    /// </summary>
    internal interface IHandelsEvents
    {
        void RegisterEvents();

        void UnregisterEvents();
    }
}
