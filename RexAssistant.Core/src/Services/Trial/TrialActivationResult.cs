namespace RexAssistant.Core.Services.Trial
{
    /// <summary>Whether, and how, plugin-side trial token activation applies to a send.</summary>
    public enum TrialAccessKind
    {
        /// <summary>Not on a trial — either a licensed install, or no Ranorex license state at all. Send normally.</summary>
        NotOnTrial,

        /// <summary>A pre-existing bootstrap credential is already configured. Send normally.</summary>
        BootstrapAlreadyConfigured,

        /// <summary>Activated, or reused a cached token that has not expired yet. Send with it.</summary>
        Ready,

        /// <summary>Trial ended or clock tampering detected. No send.</summary>
        Expired,

        /// <summary>Activation could not complete (network, Proxy, etc.). No send.</summary>
        Failed
    }

    /// <summary>
    /// The answer to "is this plugin instance allowed to send?". A cached, still-valid token
    /// also maps to <see cref="TrialAccessKind.Ready"/>.
    /// </summary>
    public sealed class TrialAccess
    {
        public static readonly TrialAccess NotOnTrial = new TrialAccess(TrialAccessKind.NotOnTrial, null);
        public static readonly TrialAccess Ready = new TrialAccess(TrialAccessKind.Ready, null);
        public static readonly TrialAccess Expired = new TrialAccess(TrialAccessKind.Expired, null);

        private TrialAccess(TrialAccessKind kind, ProxyResult failure)
        {
            Kind = kind;
            Failure = failure;
        }

        public TrialAccessKind Kind { get; }

        public ProxyResult Failure { get; }

        /// <summary>
        /// Each failure gets its own instance and keeps the proxy result for reporting; the other
        /// kinds are shared singletons with Failure null.
        /// </summary>
        public static TrialAccess Failed(ProxyResult failure) => new TrialAccess(TrialAccessKind.Failed, failure);
    }
}
