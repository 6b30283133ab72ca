using System;
using System.IO;
using System.Linq;

namespace RecordArguments
{
    /// <summary>
    /// Stands in for a test executable: writes its arguments next to the configuration file it is given.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var config = args.Single(a => a.StartsWith("/epcfp:")).Substring("/epcfp:".Length);
            File.WriteAllLines(config + ".args", args);
            Console.WriteLine("recorded " + args.Length + " arguments");
            return 0;
        }
    }
}
