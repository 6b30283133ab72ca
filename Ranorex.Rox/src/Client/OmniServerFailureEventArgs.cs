/*
 * Reports a server failure as a short Error plus an ErrorLog that reads the shared StringBuilder
 * on each access. ErrorLog therefore also shows text appended after the event args were created.
 */
using System.Text;

namespace Ranorex.Rox.Client
{
    public sealed class OmniServerFailureEventArgs
    {
        private readonly StringBuilder errorLog;

        public string ErrorLog => errorLog.ToString();

        public string Error { get; private set; }

        public OmniServerFailureEventArgs(StringBuilder errorLog, string error)
        {
            this.errorLog = errorLog;
            Error = error;
        }
    }
}
