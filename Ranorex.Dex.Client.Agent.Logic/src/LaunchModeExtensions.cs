using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Client.Agent.Logic
{
    /// <summary>
    /// LaunchMode is used as a bit set. These helpers change single bits and keep the others.
    /// </summary>
    public static class LaunchModeExtensions
    {
        /// <summary>
        /// When the user decides to quit the Agent, this flag should remain until
        /// the next Agent startup, so that the container APP can pick up again.
        /// </summary>
        /// <param name="current">Current value.</param>
        /// <returns>New value.</returns>
        public static LaunchMode ModeToSaveOnExit(this LaunchMode current)
            => current & ~LaunchMode.RecentAgentExited;

        /// <summary>
        /// When the Agent has been started, the next start request after a restart (config store reload)
        /// should be ignored.
        /// </summary>
        /// <param name="current">Current value.</param>
        /// <returns>New value.</returns>
        public static LaunchMode ModeToSaveAfterStart(this LaunchMode current) => current |= LaunchMode.RecentAgentExited;

        /// <summary>
        /// Checks if the given <see cref="LaunchMode"/> value has the <see cref="LaunchMode.LaunchOnLogon"/> value set.
        /// </summary>
        /// <param name="m">Current value.</param>
        /// <returns>True if the value is set.</returns>
        public static bool IsSetToLaunchOnLogon(this LaunchMode m) => m.HasFlag(LaunchMode.LaunchOnLogon);

        /// <summary>
        /// Toggles the LaunchOnLogon bit within a LaunchMode flag.
        /// </summary>
        /// <param name="current">Current value.</param>
        /// <param name="enable">New value for the LaunchOnLogon bit.</param>
        /// <returns>New value.</returns>
        public static LaunchMode WithLaunchOnLogonSetTo(this LaunchMode current, bool enable)
            => enable ? current |= LaunchMode.LaunchOnLogon : current & ~LaunchMode.LaunchOnLogon;

        /// <summary>
        /// Handling cases when the Agent should launch.
        /// 
        /// Example:
        /// if (value.ShouldLaunch(LaunchReason.Logon)) { ... start when user logs on ... }
        /// if (value.ShouldLaunch(LaunchReason.Restart)) { ... restart and run a test soon ... }
        /// </summary>
        /// <param name="mode">Current value to handle.</param>
        /// <param name="phase">Current start condition.</param>
        /// <returns>True if Agent should be launched.</returns>
        public static bool ShouldLaunch(this LaunchMode mode, LaunchReason phase)
        {
            // Any LaunchReason other than Logon or Restart never launches.
            switch (phase)
            {
                case LaunchReason.Logon:
                    return mode.IsSetToLaunchOnLogon();
                case LaunchReason.Restart:
                    return mode.HasFlag(LaunchMode.RecentAgentExited);
                default:
                    return false;
            }
        }
    }
}
