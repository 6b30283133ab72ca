using System.Threading;
using System.Threading.Tasks;

namespace RexAssistant.Core.Services.Trial
{
    /// <summary>The trial token service's port.</summary>
    public interface ITrialTokenService
    {
        /// <summary>Acquire a usable trial token, using and persisting cache when valid.</summary>
        Task<TrialAccess> EnsureAccessAsync(CancellationToken cancellationToken);

        /// <summary>The cached token, or null when none exists.</summary>
        string? GetCachedToken();

        /// <summary>Drop the cached token.</summary>
        void InvalidateToken();

        /// <summary>The sanitized trial state snapshot, or null.</summary>
        TrialInfo? GetTrialState();
    }
}
