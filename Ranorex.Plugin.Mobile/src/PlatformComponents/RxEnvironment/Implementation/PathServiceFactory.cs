/*
 * Builds a PathService from the Android and iOS platform path services, which share one base path
 * service.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation
{
	internal class PathServiceFactory: IPathServiceFactory
	{
		#region IPathServiceFactory
		
		public IPathService Create ()
		{
			IBasePathService basePathService = new BasePathService ();
			return Create (basePathService);
		}
		
		#endregion

		#region Internal part
		
		/// <summary>
		/// Lets a caller pass its own base path service, such as a subclass with other base
		/// directories.
		/// </summary>
		public IPathService Create (IBasePathService basePathService)
		{
			IPlatformPathService androidPathService = new AndroidPathService (basePathService);
			IPlatformPathService iosPathService = new IosPathService (basePathService);
			// PathService returns the first matching service, so Android is checked before iOS.
			var platformPathServices = new List<IPlatformPathService> { androidPathService, iosPathService };
			return new PathService (platformPathServices);
		}
		#endregion
	}
}
