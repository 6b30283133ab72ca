using System;

namespace Ranorex.Core.License
{
    /// <summary>
    /// A Ranorex Subscription License Mananager's info
    /// </summary>
    internal class SubscriptionLicenseManagerInfo : IEquatable<SubscriptionLicenseManagerInfo>
    {
        /// <summary>
        /// Constructs a <see cref="SubscriptionLicenseManagerInfo"/> instance.
        /// </summary>
        /// <param name="subscriptionKey"><see cref="SubscriptionKey"/></param>
        /// <param name="keygenServerUrl"><see cref="KeygenServerUrl"/></param>
        public SubscriptionLicenseManagerInfo(string subscriptionKey, string keygenServerUrl)
        {
            SubscriptionKey = subscriptionKey;
            KeygenServerUrl = keygenServerUrl;
        }

        public string SubscriptionKey { get; private set; }
        public string KeygenServerUrl { get; private set; }

        public bool Equals(SubscriptionLicenseManagerInfo other)
        {
            if (other == null)
                return false;

            return SubscriptionKey == other.SubscriptionKey && KeygenServerUrl == other.KeygenServerUrl;
        }
    }
}
