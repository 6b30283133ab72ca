/*
 * Describes two actions. MockGpsOff takes an empty argument list. MockGps takes a latitude and a
 * longitude. Neither declares a return argument.
 */
using Ranorex.Core;
using System.Collections.Generic;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
    public class MockGpsOffAction : ActionDescriptor
    {
        public const string ActionName = "MockGpsOff";

        public MockGpsOffAction() : base(ActionName, MobileResources.DescMockGpsOff, null, new List<Argument>())
        {
        }
    }

    public class MockGpsAction : ActionDescriptor
    {
        public const string ActionName = "MockGps";

        /// <summary>
        /// The 0.0 literals box as Double to match typeof(double); a plain 0 would box as Int32.
        /// </summary>
        public MockGpsAction() : base(ActionName, MobileResources.DescMockGps, null, new List<Argument>()
        {
            new Argument("latitude", typeof(double), MobileResources.DescMockGpsLat, 0.0),
            new Argument("longitude", typeof(double), MobileResources.DescMockGpsLon, 0.0)
        })
        {
        }
    }
}
