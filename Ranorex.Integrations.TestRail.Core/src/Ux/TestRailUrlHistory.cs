/*
 * Remembers a single TestRail server address as a string property and returns it as an absolute
 * Uri, or null when none usable is stored.
 */
using System;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Integrations.TestRail.Core.Synchronization;

namespace Ranorex.Integrations.TestRail.Core.Ux
{
    /// <summary>
    /// Keeps the last TestRail server address in the studio's properties.
    /// </summary>
    internal sealed class TestRailUrlHistory : ITestRailUrlHistory
    {
        private const string PropertyName = "TestRail.ServerUrl";

        private readonly IPropertyService propertyService;

        public TestRailUrlHistory(IPropertyService propertyService)
        {
            this.propertyService = propertyService;
        }

        public Uri Get()
        {
            // An unset property comes back as an empty string, which is not an absolute URI.
            var url = propertyService.Get(PropertyName, string.Empty);
            // Empty or relative text makes TryCreate fail, so callers get null instead of an
            // exception.
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri : null;
        }

        public void Add(Uri uri)
        {
            // Overwrites the stored value, so only the most recent address is kept.
            propertyService.Set(PropertyName, uri.ToString());
        }
    }
}
