using System.Threading;

namespace Ranorex.Tools.LicenseService
{
    static class Program
    {
        /// <summary>
        /// Runs the license service as console application; the first argument is the port.
        /// </summary>
        static void Main(string[] args)
        {
            new LicenseService().Start(args);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
