namespace Ranorex.Libs.IO
{
    using System;

    /// <summary>
    /// The environment of the running process.
    /// </summary>
    internal sealed class RxEnvironment : IEnvironment
    {
        public string CommandLine => Environment.CommandLine;

        public string GetEnvironmentVariable(string variable)
        {
            return Environment.GetEnvironmentVariable(variable);
        }
    }
}
