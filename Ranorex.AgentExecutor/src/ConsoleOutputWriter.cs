using System;

namespace Ranorex.AgentExecutor
{
    /// <summary>
    /// Writes to the console; light text is grey, errors are red on the error stream.
    /// </summary>
    internal sealed class ConsoleOutputWriter : IOutputWriter
    {
        public void Write(string text)
        {
            Console.WriteLine(text);
        }

        public void WriteLight(string text)
        {
            WriteColored(Console.Out, ConsoleColor.DarkGray, text);
        }

        public void WriteError(string text)
        {
            WriteColored(Console.Error, ConsoleColor.Red, text);
        }

        private static void WriteColored(System.IO.TextWriter writer, ConsoleColor color, string text)
        {
            var previous = Console.ForegroundColor;
            Console.ForegroundColor = color;
            writer.WriteLine(text);
            Console.ForegroundColor = previous;
        }
    }
}
