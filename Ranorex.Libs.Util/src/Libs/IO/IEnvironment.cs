/*
 * Wraps access to the process command line and environment variables.
 */
namespace Ranorex.Libs.IO
{
    internal interface IEnvironment
    {
        string CommandLine { get; }

        string GetEnvironmentVariable(string variable);
    }
}
