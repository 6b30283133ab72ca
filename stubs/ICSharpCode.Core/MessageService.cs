// Stand-in of the IDE host's message service (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it). Only the members the integrations call; the host shows its messages on the console.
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

        /// <summary>Asks on the console; a line starting with y answers yes, anything else (or no input) no.</summary>
        public static bool AskQuestion(string question)
        {
            Console.Error.WriteLine("Question: " + question + " [y/N]");
            var answer = Console.In.ReadLine();
            return answer != null && answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase);
        }

        static void Show(string kind, string message, string caption)
        {
            Console.Error.WriteLine(string.IsNullOrEmpty(caption) ? kind + ": " + message : kind + ": " + caption + ": " + message);
        }
    }
}
