namespace RexAssistant.Core.Services.Trial
{
    /// <summary>
    /// Broker outcome kinds of the trial access step.
    /// </summary>
    public enum TrialAccessKind
    {
        /// <summary>No trial state exists on this machine; the normal entitlement path applies.</summary>
        NotOnTrial,

        /// <summary>A usable token is in hand; the request sends normally.</summary>
        Ready,

        /// <summary>The trial window is exhausted.</summary>
        Expired,

        /// <summary>Activation or exchange failed transiently; retryable failure.</summary>
        Failed,
    }
}
