/*
 * Adapts a delegate to the factory interface: Create passes each session to that delegate and
 * returns whatever it builds.
 */
using System;

namespace RanorexDriver.Interfaces
{
    public class WebDriverImplFactory : IWebDriverImplFactory
    {
        private readonly Func<WebDriverSession, IWebDriverImpl> ctor;

        public WebDriverImplFactory(Func<WebDriverSession, IWebDriverImpl> func)
        {
            this.ctor = func;
        }

        public IWebDriverImpl Create(WebDriverSession session)
        {
            return this.ctor(session);
        }
    }
}
