using Ranorex.Core.CmdLine;

namespace Ranorex.Tools.Utils.Input
{
    /// <summary>
    /// Command line options definition.
    /// </summary>
    public class CommandLineOptions : OptionsBase
    {
        /// <summary>
        /// Flag for displaying help to user.
        /// </summary>
        [Option("?", "help")]
        public bool Help { get; set; }

        /// <summary>
        /// Path to base file.
        /// </summary>
        [Option("b", "base", Required=true)]
        public string Base { get; set; }

        /// <summary>
        /// Path to mine file.
        /// </summary>
        [Option("m", "mine", Required=true)]
        public string Mine { get; set; }

        /// <summary>
        /// Path to theirs file.
        /// </summary>
        [Option("t", "theirs", Required=true)]
        public string Theirs { get; set; }
        
        /// <summary>
        /// Original file path - for msbuild preps
        /// </summary>
        [Option("fp", "filepath")]
        public string FilePath { get; set; }

        /// <summary>
        /// Output / resolution file path
        /// </summary>
        [Option("o", "output", Required=true)]
        public string Output { get; set; }
    }
}
