using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Components.TestExecution
{
    /// <summary>
    /// All information that Deploy, TestExecution, Environments need for a test execution
    /// </summary>
    public class TestExecutionConfig
    {
        /// <summary>
        /// The location of the test execution package,
        /// file:// for shared folder
        /// http:// oder https:// for Ranorex-File-Service
        /// e.g. http://localhost:50522/files/214/
        /// e.g. file://C:\ProgramData\Ranorex\DexHost\files\214\
        /// </summary>
        public Uri PackageLocation { get; set; }

        /// <summary>
        /// The log artifacts and other artifacts to be published.
        /// </summary>
        public IEnumerable<Pattern> ArtifactPatterns { get; set; }
        
        /// <summary>
        /// Session reconnect timeout.
        /// </summary>
        public TimeSpan SessionReconnectTimeout { get; set; }

        /// <summary>
        /// How long temporary files and folders are kept. The factory passes this value to the
        /// fetch step.
        /// </summary>
        public TimeSpan KeepTempFilesAndFolders { get; set; }
        
        /// <summary>
        /// The folder where the test should be executed, extracted to ... Option
        /// </summary>
        public Opt<AbsoluteDirPath> CustomExecutionDir { get; set; }

        /// <summary>
        /// The optimizations flags to use.
        /// </summary>
        public Optimizations Optimizations { get; set; }
        
        /// <summary>
        /// Additional command line arguments for test execution
        /// </summary>
        public string ExecutionCommandLineArgs { get; set; }
    }
}
