/*
 * Holds the listening address, port and HTTP debug flag that Program reads and ViewManager
 * displays.
 */
using System;
using Ranorex.SharedWeb.ObroNix.Container;

namespace RanorexDriverLauncher.Utils
{
    [Serializable()]
    public class DriverConfig
    {
        public string LocalAddress { get; set; }
        public int LocalPort { get; set; }
        public bool DebugHttp { get; set; }
    }
}
