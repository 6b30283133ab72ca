extern alias RanorexCore;

using System.Threading;
using Infralution.Licensing;

namespace Ranorex.Tools.LicenseService
{
    static class Program
    {
        /// <summary>
        /// Runs the license service as console application; the first argument is the port.
        /// </summary>
        static void Main(string[] args)
        {
            // as the element engine does before anything reads the licensing system
            LicensingSystem.Init(new RanorexCore::Ranorex.Core.LicensingConfiguration(), null);
            new LicenseService().Start(args);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
