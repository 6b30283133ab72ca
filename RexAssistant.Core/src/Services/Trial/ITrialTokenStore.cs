using System;

namespace RexAssistant.Core.Services.Trial
{
    /// <summary>Persisted trial token cache.</summary>
    public interface ITrialTokenStore
    {
        /// <summary>The cached token, or null when absent.</summary>
        CachedTrialToken? Load();
        /// <summary>
        /// The expiry is stored as an absolute point in time; Load returns null when nothing is
        /// cached.
        /// </summary>
        void Save(string token, DateTimeOffset expiresAt);
        void Clear();
    }
}
