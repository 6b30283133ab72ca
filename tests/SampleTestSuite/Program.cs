using System;
using Ranorex;
using Ranorex.Core.Testing;

namespace SampleTestSuite
{
    /// <summary>
    /// Entry point of the test executable: runs SampleTestSuite.rxtst from the executable's folder.
    /// </summary>
    internal class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            int error;
            try
            {
                error = TestSuiteRunner.Run(typeof(Program), Environment.CommandLine);
            }
            catch (Exception e)
            {
                Report.Error("Unexpected exception occurred: " + e);
                error = -1;
            }
            return error;
        }
    }
}
