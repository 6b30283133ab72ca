using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf
{
	/// <summary>
	/// Client side context.
	/// </summary>
	internal sealed class ClientContext
	{
		/// <summary>
		/// Creates the WPF client context.
		/// </summary>
		/// <param name="defaultTreeBuilderFactory">Factory method for creating tree builder instances.</param>
		/// <param name="roleDetector">Role detector instance.</param>
		internal ClientContext(Func<ITreeBuilder> defaultTreeBuilderFactory, IRoleDetector roleDetector)
		{
			// Starts empty rather than null, so readers can look up entries without a null check.
			InstancePropertyConfiguration = new Dictionary<string, HashSet<string>>();
			// The factory runs once here; replacing TreeBuilder later does not call it again.
			TreeBuilder = defaultTreeBuilderFactory.Invoke();
			// CurrentCacheSession is not set here and stays null until assigned.
			RoleDetector = roleDetector;
		}
		
		/// <summary>
		/// The instance property configuration.
		/// </summary>
		public Dictionary<string, HashSet<string>> InstancePropertyConfiguration { get; set; }

		/// <summary>
		/// The tree builder which builds the DotNetItems.
		/// </summary>
		public ITreeBuilder TreeBuilder { get; set; }

		/// <summary>
		/// Detects the role of a given WPF element.
		/// </summary>
		public IRoleDetector RoleDetector { get; set; }

		/// <summary>
		/// The currently active cache session.
		/// </summary>
		public ICacheSession CurrentCacheSession { get; set; }
	}
}
