// Stand-in of the IDE host's message service (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it). Only the members the add-ins and integrations call; the host shows its messages on the console and, having
// no one to ask, answers each question with no.
using System;

namespace ICSharpCode.Core
{
    public static class MessageService
    {
        public static void ShowError(string message, string caption)
        {
            Show("Error", message, caption);
        }

        public static void ShowWarning(string message, string caption)
        {
            Show("Warning", message, caption);
        }

        public static void ShowError(string message)
        {
            Show("Error", StringParser.Parse(message), null);
        }

        public static void ShowErrorFormatted(string formatstring, params object[] formatitems)
        {
            ShowError(string.Format(StringParser.Parse(formatstring), formatitems));
        }

        public static void ShowException(Exception ex, string message = null)
        {
            Show("Error", (message == null ? "" : StringParser.Parse(message) + " ") + ex, null);
        }

        public static void ShowWarning(string message)
        {
            Show("Warning", StringParser.Parse(message), null);
        }

        public static void ShowMessage(string message, string caption = null)
        {
            Show("Message", StringParser.Parse(message), caption);
        }

        public static void ShowMessageFormatted(string formatstring, params object[] formatitems)
        {
            ShowMessage(string.Format(StringParser.Parse(formatstring), formatitems));
        }

        public static bool AskQuestion(string question, string caption = null)
        {
            Show("Question", StringParser.Parse(question) + " (answered: no)", caption);
            return false;
        }

        public static event EventHandler<bool> ShowingDialog;

        public static void OnShowingDialog(bool showing)
        {
            ShowingDialog?.Invoke(null, showing);
        }

        static void Show(string kind, string message, string caption)
        {
            Console.Error.WriteLine(string.IsNullOrEmpty(caption) ? kind + ": " + message : kind + ": " + caption + ": " + message);
        }
    }
}
