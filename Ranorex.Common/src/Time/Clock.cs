using JetBrains.Annotations;

namespace Ranorex.Common.Time
{
    /// <summary>
    /// Represents a clock telling the date and time.
    /// </summary>
    [PublicAPI]
    public sealed class Clock : IClock
    {
        /// <summary>
        /// The private constructor keeps Instance the only Clock.
        /// </summary>
        private Clock() { }

        /// <summary>
        /// The singleton instance of Clock.
        /// </summary>
        [NotNull] public static Clock Instance { get; } = new Clock();

        /// <summary>
        /// Gets a <see cref="System.DateTime"/> object that is set to the current date and time on this
        /// computer, expressed as the local time.
        /// </summary>
        /// <value>
        /// A <see cref="System.DateTime"/> object whose value is the current local date and time.
        /// </value>
        public System.DateTime LocalNow => System.DateTime.Now;

        /// <summary>
        /// Gets a <see cref="System.DateTime"/> object that is set to the current date and
        /// time on this computer, expressed as the Coordinated Universal Time (UTC).
        /// </summary>
        /// <value>
        /// A <see cref="System.DateTime"/> object whose value is the current Coordinated Universal Time
        /// (UTC) date and time.
        /// </value>
        public System.DateTime UtcNow => System.DateTime.UtcNow;
    }
}
