/*
 * Declares facts of the running system: local and UTC time, whether the OS is 64-bit, the
 * executing assembly's directory, special folders as absolute directory paths, and reading and
 * expanding environment variables.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Common.Util
{
    /// <summary>
    /// Access to environment, time and process facts of this system.
    /// </summary>
    public interface ISystemIO
    {
        DateTime CurrentTime { get; }

        DateTime CurrentTimeUtc { get; }

        bool Is64BitOperationgSystem { get; }

        string ExecutingAssemblyDirectory { get; }

        AbsoluteDirPath GetEnvironmentFolder( Environment.SpecialFolder folder );

        string ExpandEnvironmentVariables( string s );

        Dictionary<string, string> GetEnvironmentVariables();

        string ResolveEnvironmentVar( string path );
    }
}
