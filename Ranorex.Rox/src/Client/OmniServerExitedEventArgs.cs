/*
 * Carries the error text of an exited server, replacing null, empty or whitespace-only text with a
 * fixed notice so that Error is never null.
 */
namespace Ranorex.Rox.Client
{
    public class OmniServerExitedEventArgs
    {
        public string Error { get; }

        public OmniServerExitedEventArgs(string error)
        {
            Error = string.IsNullOrWhiteSpace(error) ? "<No error information available>" : error;
        }
    }
}
