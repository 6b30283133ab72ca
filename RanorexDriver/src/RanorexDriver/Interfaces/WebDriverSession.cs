/*
 * Represents one driver session. The constructor stores the id and capabilities, builds the
 * implementation from the registered factory and then notifies it. Timeout and mouse-move defaults
 * are in milliseconds and can be changed only inside this assembly.
 */
using RanorexDriver.Model;
using Ranorex.SharedWeb.ObroNix;

namespace RanorexDriver.Interfaces
{
    public class WebDriverSession
    {
        public string Id { get; private set; }
        public IWebDriverImpl Impl { get; private set; }
        public SessionCapabilities Capabilities { get; private set; }

        public int ImplicitTimeout { get; internal set; } = 30*1000; // 30s
        public int MouseMoveTime { get; internal set; } = 100; // ms

        public WebDriverSession(string sid, SessionCapabilities caps)
        {
            Id = sid;
            Capabilities = caps;
            var factory = ServiceContainer.Get<IWebDriverImplFactory>();
            if (factory == null)
                throw new System.InvalidOperationException($"{nameof(IWebDriverImplFactory)} not registered");
            // Id and Capabilities are assigned first because the factory receives this partly
            // built session.
            Impl = factory.Create(this);
            Impl.OnSessionCreated();
        }
    }
}
