/*
 * Declares one activation call that takes a fingerprint hash, a first-use UTC time and a product
 * version, and returns a ProxyResult.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RexAssistant.Core.Services.Trial
{
    /// <summary>
    /// The anonymous customer-wide trial activation call.
    /// </summary>
    public interface ITrialActivationClient
    {
        Task<ProxyResult> ActivateAsync(
            string fingerprintHash,
            DateTime firstUseUtc,
            string productVersion,
            CancellationToken cancellationToken);
    }
}
