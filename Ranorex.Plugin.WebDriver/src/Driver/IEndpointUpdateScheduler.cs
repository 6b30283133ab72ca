namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// Updates the registered endpoints periodically.
    /// </summary>
    internal interface IEndpointUpdateScheduler
    {
        void AddEndpoint(IWebDriverEndpoint endpoint);
        bool RemoveEndpoint(IWebDriverEndpoint endpoint);
    }
}
