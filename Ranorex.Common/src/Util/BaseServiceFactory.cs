/*
 * Hands out the system I/O, file system, clock and timer services through replaceable factory
 * delegates. Each Create method calls its delegate, so assigning a different function to one of
 * the internal fields changes what every later call returns. By default the I/O and file system
 * services are shared single instances, while timers are new on every call.
 */
using System;
using Ranorex.Common.IO;
using Ranorex.Common.Time;

namespace Ranorex.Common.Util
{
    internal static class BaseServiceFactory
    {
        /// <summary>
        /// Created once when the type initializes and returned by the default SystemIOCreator on
        /// every call.
        /// </summary>
        private static readonly ISystemIO SysIO = new SystemIO();

        private static readonly IFileSystemService FileSysIO = new FileSystemService(new FileService(), new DirectoryService());

        internal static Func<ISystemIO> SystemIOCreator = () => SysIO;

        public static ISystemIO CreateSystemIO()
        {
            return SystemIOCreator();
        }

        internal static Func<IFileSystemService> FileSystemIOCreator = () => FileSysIO;

        public static IFileSystemService CreateFileSystemIO()
        {
            return FileSystemIOCreator();
        }

        internal static Func<IClock> ClockCreator = () => Clock.Instance;

        public static IClock CreateClock()
        {
            return ClockCreator();
        }

        /// <summary>
        /// The started and stopped creators differ only in Enabled. CreateStartedTimer returns a
        /// timer that is already running, so there is no need to enable it afterwards.
        /// </summary>
        internal static Func<TimeSpan, ITimer> StartedTimerCreator = ts => new SystemTimer(ts) { Enabled = true };

        public static ITimer CreateStartedTimer(TimeSpan interval)
        {
            return StartedTimerCreator(interval);
        }

        internal static Func<TimeSpan, ITimer> StoppedTimerCreator = ts => new SystemTimer(ts) { Enabled = false };

        public static ITimer CreateStoppedTimer(TimeSpan interval)
        {
            return StoppedTimerCreator(interval);
        }
    }
}
