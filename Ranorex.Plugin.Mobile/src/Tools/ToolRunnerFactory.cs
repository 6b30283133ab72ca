/*
 * Builds the tool runner for a platform, creating a new path service on each call. Only Android
 * receives the tool configuration; iOS ignores it, and any other platform throws
 * NotSupportedException. CreateDefaultConfig returns a new configuration each time.
 */
using System;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Plugin.Mobile.Tools.Android;
using Ranorex.Plugin.Mobile.Tools.Ios;

namespace Ranorex.Plugin.Mobile.Tools
{
	/// <summary>
	/// Creates the tool runner of a platform.
	/// </summary>
	internal sealed class ToolRunnerFactory : IToolRunnerFactory
	{
		public ITools Create(RemotePlatform platform, IToolConfig config)
		{
			var pathService = new PathServiceFactory().Create();
			switch (platform)
			{
				case RemotePlatform.Android:
					return new AndroidToolRunner(pathService, config);
				case RemotePlatform.Ios:
					return new IosToolRunner(pathService);
				default:
					throw new NotSupportedException(string.Format(MobileResources.ExcCannotCreateToolRunner1A, platform));
			}
		}

		public IToolConfig CreateDefaultConfig()
		{
			return new RanorexConfigToolConfig();
		}
	}
}
