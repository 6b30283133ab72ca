// Stand-in of the IDE framework's logging service interface (ICSharpCode.Core, not served): writes the log.
using System;

namespace ICSharpCode.Core.Services
{
    public interface ILoggingService
    {
        void Info(object message);

        void Error(object message, Exception exception);
    }
}
