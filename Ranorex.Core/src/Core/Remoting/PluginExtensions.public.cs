using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using Ranorex.Core;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs.Util;

namespace Ranorex.Core.Remoting
{
	/// <summary>
    /// Provides static access to service dispatcher.
    /// </summary>
	/// <remarks>The service dispatcher is not initialized if the active domain is a license design time evaluation domain. Be sure to use a try/catch block for operation in any context.</remarks>
    public static class RemoteServiceLocator
	{
        private static IRemoteEndpointService serviceImpl = null;
        private static readonly Object createLock = new Object();

        /// <summary>
        /// Returns the remote endpoint service.
        /// </summary>
        /// <returns>Returns the remote endpoint service. This value may be null is the service is not initialized.</returns>
        /// <remarks>The remote server is not initialized if the active domain is a license design time evaluation domain. Be sure to use a try/catch block for operation in any context.</remarks>
        public static IRemoteEndpointService Service
        {
            get
            {
                lock (createLock)
                {
                    if (serviceImpl == null)
                    {
                        //if in design time mode, do not allow access to load
                        if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) {
                            return null;
                        }
                        PluginManager.Instance.LoadDefaultPluginsSuppressible(false);
                    }
                }
                return serviceImpl;
            }
        }

		internal static IInstrumentationFactory Instrumentation => (IInstrumentationFactory)Service;

		#region Current Endpoint
		/// <summary>
		/// Returns the device name of the active endpoint.
		/// </summary>
		/// <returns>Active endpoint's device name.</returns>
		public static string GetCurrentDeviceName()
		{
			string endpointDeviceName = "None"; // Fallback

			if (RemotePluginService.Instance.IsOnMobileRemote)
			{
				endpointDeviceName = RemotePluginService.Instance.ActiveRemote.Value.Info.DisplayName.Value;
			}

			return endpointDeviceName;
		}

		/// <summary>
		/// Indictor of the currently active endpoint. 
		/// </summary>
		internal static readonly string CurrentEndpointString = "Current Endpoint";
		#endregion

		    /// <summary>
		    /// Occurs when the endpoint service has been created.
		    /// </summary>
		    internal static event EventHandler OnServiceLoaded = delegate{};

        internal static void Register(IRemoteEndpointService impl)
        {
			serviceImpl = impl;
			OnServiceLoaded(null, EventArgs.Empty);
		}
    }
	
}
