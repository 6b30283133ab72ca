using Microsoft.Win32;

using System;

namespace RexAssistant.Core.Settings
{
    /// <summary>
    /// Windows registry policy resolution for Rex Assistant enablement.
    /// </summary>
    public static class RexAssistantPolicy
    {
        private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

        private const string PolicyKeyPath = @"SOFTWARE\Policies\Ranorex\RexAssistant";
        private const string PolicyValueName = "Enabled";

        /// <summary>
        /// Memoized process-wide result for the real (non-injected) call path.
        /// Held as a non-resetting Lazy because Windows policy is OS-level;
        /// resolution happens once per process.
        /// </summary>
        private static readonly Lazy<bool> _isEnabledByPolicy =
            new Lazy<bool>(() => Resolve(ReadRawPolicyValue));

        /// <summary>
        /// Reports whether the Windows policy allows Rex Assistant in this
        /// process. Resolved lazily, exactly once per process, on first read;
        /// every code path that resolves the gate reads this same value.
        /// </summary>
        public static bool IsEnabledByPolicy => _isEnabledByPolicy.Value;

        /// <summary>
        /// Pure, injectable policy resolution. The reader returns the raw value
        /// at <c>SOFTWARE\Policies\Ranorex\RexAssistant\Enabled</c> (already
        /// normalized to <c>int?</c>); the result is <c>true</c> unless that
        /// value is exactly zero.
        /// <para>Any exception from the reader (access denied, malformed,
        /// hive unreadable) is logged at Warn and resolves to <c>true</c>.</para>
        /// </summary>
        public static bool Resolve(Func<int?> rawPolicyValueReader)
        {
            bool result;
            try
            {
                var raw = rawPolicyValueReader();
                // Only an explicit zero disables; a missing key or value (null), 1, -1 or any
                // other number all count as enabled.
                result = raw != 0; // absent (null), 1, or any non-zero == enabled
            }
            catch (Exception ex)
            {
                // A failed read must not switch the assistant off, so every exception resolves to
                // enabled.
                result = true; // fail-open
                _logger.Warn(ex, "RexAssistantPolicy: failed to read policy value; defaulting to enabled");
            }

            // Logged once per resolution; through the Lazy this is once per process, but direct
            // callers of Resolve log on every call.
            _logger.Info("RexAssistantPolicy: IsEnabledByPolicy={0}", result);
            return result;
        }

        private static int? ReadRawPolicyValue()
        {
            // Reads the 32-bit registry view explicitly, so a 64-bit process looks under the same
            // path a 32-bit one would; a policy written only to the 64-bit view is not seen here.
            using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var key = hklm?.OpenSubKey(PolicyKeyPath, writable: false))
            {
                var value = key?.GetValue(PolicyValueName);
                // Convert.ToInt32 throws on a value that is not numeric (for example a non-numeric
                // string); Resolve catches that and treats the assistant as enabled.
                return value != null ? Convert.ToInt32(value) : (int?)null;
            }
        }
    }
}
