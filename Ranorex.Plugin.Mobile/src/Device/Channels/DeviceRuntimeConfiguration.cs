using System;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// Device specific Config Param set
    /// </summary>
    abstract class DeviceRuntimeConfiguration
    {
        /// <summary>
        /// One struct per instance; every setting is written into it.
        /// </summary>
        private readonly RpcStruct rpcStruct = new RpcStruct();

        /// <summary>
        /// Constructs a RuntimeConfig (used by child classes only)
        /// </summary>
        protected DeviceRuntimeConfiguration()
        { }

        /// <summary>
        /// Returns an <see cref="RpcStruct" /> containing all our parameters
        /// </summary>
        /// <returns></returns>
        internal RpcStruct ToXmlRpcStruct()
        {
            // Returns the live struct, not a copy, so later SetSetting calls change what the
            // caller holds.
            return rpcStruct;
        }

        /// <summary>
        /// Adds a setting to RPC configuration
        /// </summary>
        internal void SetSetting(string name, object value)
        {
            // Null values are rejected.
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            rpcStruct.Set(new Member
            {
                Name = name,
                Value = Value.Create(value)
            });
        }
    }
}
