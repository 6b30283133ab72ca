using RanorexDriver.Model;

namespace RanorexDriver.Interfaces
{
    /// <summary>
    /// Describes an instance that generates and maintain JSON Wire Protocol
    /// </summary>
    public interface ISessionManager
    {
        /// <summary>
        /// SetupServer registers a new WebDriverSessionManager in ServiceContainer for this on
        /// every call.
        /// </summary>
        bool TryGet(string id, out WebDriverSession session);
        bool CanCreateSession { get; }
        WebDriverSession CreateNew(SessionCapabilities capabilities);
        void Remove(WebDriverSession session);
        WebDriverSession GetDefaultSession();
    }
}
