/*
 * Adapts the static license engine, ElementEngine, to IRanorexLicenseSource through one shared
 * instance. Each member forwards to a single engine call, with two small conversions: the engine's
 * trial state is copied into a TrialInfo, and the product version is read from the engine
 * assembly's name.
 */
using System;
using Ranorex.Core;

namespace RexAssistant.Core.Services.Trial
{
    /// <summary>
    /// Reads license state from Ranorex.Core.ElementEngine.
    /// </summary>
    public sealed class ElementEngineLicenseSource : IRanorexLicenseSource
    {
        /// <summary>
        /// The constructor is private, so outside code reaches this class only through this field.
        /// </summary>
        public static readonly ElementEngineLicenseSource Instance = new ElementEngineLicenseSource();

        private ElementEngineLicenseSource()
        {
        }

        public string GetProxyLicenseCredential()
        {
            return ElementEngine.GetProxyLicenseCredential();
        }

        public bool IsSelfHostedLicenseMissingOriginalKey()
        {
            return ElementEngine.IsSelfHostedLicenseMissingOriginalKey();
        }

        public TrialInfo GetTrialState()
        {
            var state = ElementEngine.GetProxyTrialState();
            // A null engine state passes through as null, which TrialTokenService reads as not
            // being on a trial.
            return state == null
                ? null
                : new TrialInfo(state.FirstUseUtc, state.ExpiresUtc, state.DaysLeft, state.Invalid, state.Expired);
        }

        public string GetMachineFingerprintHash()
        {
            return ElementEngine.GetMachineFingerprintHash();
        }

        public string GetProductVersion()
        {
            var version = typeof(ElementEngine).Assembly.GetName().Version;
            // Falls back to the literal "unknown" when the assembly name carries no version.
            return version == null ? "unknown" : version.ToString();
        }
    }
}
