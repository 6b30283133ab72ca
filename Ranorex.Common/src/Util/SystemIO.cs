/*
 * Wraps the process clock, environment variables, special folders and the program's directory
 * behind ISystemIO, with each member forwarding to DateTime, Environment or Assembly. It holds no
 * state, so every call reads the current system values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Ranorex.Common.Types;
using IO = System.IO;

namespace Ranorex.Common.Util
{
    [ExcludeFromCodeCoverage]
    public class SystemIO : ISystemIO
    {
        public DateTime CurrentTime => DateTime.Now;

        public DateTime CurrentTimeUtc => DateTime.UtcNow;

        public bool Is64BitOperationgSystem => Environment.Is64BitOperatingSystem;

        public string ExecutingAssemblyDirectory
        {
            get
            {
                // GetEntryAssembly can return null, for example when the code runs under an
                // unmanaged host. In that case the directory of the assembly that contains this
                // class is used instead.
                var assembly = Assembly.GetEntryAssembly();
                if( assembly != null )
                {
                    return IO::Path.GetDirectoryName(assembly.Location);
                }

                return GetAssemblyPathFallback();

            }
        }

        public AbsoluteDirPath GetEnvironmentFolder( Environment.SpecialFolder folder )
        {
            return AbsoluteDirPath.FromString(Environment.GetFolderPath(folder));
        }

        /// <summary>
        /// Replaces %NAME% references with their values and leaves references to unknown variables
        /// as they are.
        /// </summary>
        public string ExpandEnvironmentVariables( string s )
        {
            return Environment.ExpandEnvironmentVariables(s);
        }

        public Dictionary<string, string> GetEnvironmentVariables()
        {
            var vars = new Dictionary<string, string>();
            var envvars = Environment.GetEnvironmentVariables();
            // Environment returns a non-generic dictionary, so each key and value is cast to
            // string while it is copied into a new Dictionary that the caller owns.
            foreach(var key in envvars.Keys)
            {
                vars[(string) key] = (string) envvars[key];
            }
            return vars;
        }

        public string ResolveEnvironmentVar( string path )
        {
            // Expand variables:
            return Environment.ExpandEnvironmentVariables(path);
        }

        private string GetAssemblyPathFallback()
        {
            return IO::Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
