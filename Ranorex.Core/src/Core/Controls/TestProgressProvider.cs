using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ranorex.Core.Controls
{
    /// <summary>
    /// Starts the external process that displays the progress of the current test run,
    /// either for a single test module or for the whole test suite.
    /// The parent process id and the progress mode are passed as command line arguments.
    /// </summary>
    internal sealed class TestProgressProvider
    {
        /// <summary>
        /// The monitor is started through the shell. The call neither waits for it nor keeps the
        /// Process.
        /// </summary>
        public static void StartTestProgressProvider(ProviderParams providerParams)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = Paths.GetTestExecMonitorPath();
            // The order must match TryCreateParamsFromArgs: parent process id first, then the enum
            // name of the mode.
            psi.Arguments = $"{providerParams.ParentProcessId} {providerParams.Mode}";
            psi.UseShellExecute = true;
            Process.Start(psi);
        }

        internal class ProviderParams
        {
            public ProviderParams(int parentProcessId, ProgressMode mode)
            {
                ParentProcessId = parentProcessId;
                Mode = mode;
            }

            /// <summary>
            /// Returns false when there are no arguments or when the first one is not an integer.
            /// Any second argument other than "TestSuite", or none at all, gives Module. Example:
            /// "1234 TestSuite" gives (1234, TestSuite), and "1234" gives (1234, Module).
            /// </summary>
            public static bool TryCreateParamsFromArgs(IReadOnlyList<string> args, out ProviderParams providerParams)
            {
                providerParams = null;
                if (!args.Any() || !int.TryParse(args[0], out var parentProcessId))
                {
                    return false;
                }

                var progressMode = ProgressMode.Module;
                if (args.Count > 1 && args[1] == $"{ProgressMode.TestSuite}")
                {
                    progressMode = ProgressMode.TestSuite;
                }

                providerParams = new ProviderParams(parentProcessId, progressMode);
                return true;
            }

            public int ParentProcessId { get; }
            public ProgressMode Mode { get; }
        }

        /// <summary>
        /// Specifies the mode in which the test progress monitor should run. 
        /// This has effects on the displayed information.
        /// </summary>
        public enum ProgressMode
        {
            /// <summary>
            /// The progress monitor is in test suite progress mode.
            /// It will display information about all test modules.
            /// </summary>
            TestSuite,
            /// <summary>
            /// The progress monitor is in module progress mode.
            /// It will only display information about a single running module. 
            /// </summary>
            Module
        }

    }
}
