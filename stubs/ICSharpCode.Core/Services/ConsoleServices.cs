// Stand-in of the IDE framework's default message and logging services (ICSharpCode.Core, not served): hand on to the static
// message and logging services, which print.
using System;

namespace ICSharpCode.Core.Services
{
    class ConsoleServices : IMessageService, ILoggingService
    {
        public void ShowError(string message) => ICSharpCode.Core.MessageService.ShowError(message);

        public void Info(object message) => ICSharpCode.Core.LoggingService.Info(message);

        public void Error(object message, Exception exception) => ICSharpCode.Core.LoggingService.Error(message, exception);
    }
}
