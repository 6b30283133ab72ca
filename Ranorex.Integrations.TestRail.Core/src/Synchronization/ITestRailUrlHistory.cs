using System;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    /// <summary>
    /// The TestRail server address last signed in to, offered again by the sign-in page.
    /// </summary>
    internal interface ITestRailUrlHistory
    {
        Uri Get();

        void Add(Uri uri);
    }
}
