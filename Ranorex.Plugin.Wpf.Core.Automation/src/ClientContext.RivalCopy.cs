/*
 * Holds per-application state: a string-to-string-set map plus the tree builder and role detector
 * given to the constructor, all replaceable through public setters.
 */
using System.Collections.Generic;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;

namespace Ranorex.Plugin.Wpf.Core
{
	/// <summary>
	/// All context information for a single .NET Wpf application.
	/// </summary>
	internal sealed class ClientContext
	{
		internal ClientContext (ITreeBuilder treeBuilder, IRoleDetector roleDetector)
		{
			// Starts as an empty map, so callers can add entries without a null check, though the
			// setter can still replace it with any value, including null.
			InstancePropertyConfiguration = new Dictionary<string, HashSet<string>> ();
			TreeBuilder = treeBuilder;
			RoleDetector = roleDetector;
		}


		public Dictionary<string, HashSet<string>> InstancePropertyConfiguration { get; set; }

		public ITreeBuilder TreeBuilder { get; set; }

		public IRoleDetector RoleDetector { get; set; }
	}
}
