/*
 * Serves as the base for platform path services. A path entry pairs a sub-path with a selector
 * that picks which base directory of an IBasePathService the sub-path is relative to.
 */
using System;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation
{
	/// <summary>
	/// Base class for implementing new platform path services.
	/// </summary>
	public abstract class PlatformPathServiceBase
	{
		#region Nested entities declarations

		/// <summary>
		/// Returns one base path from the given service, for example s =&gt; s.GetInstallPath().
		/// </summary>
		internal delegate string BasePathServiceSelectorDelegate(IBasePathService s);

		internal class PathEntry
		{
			public PathEntry(string subPath, BasePathServiceSelectorDelegate selector)
			{
				if (subPath == null) {
					throw new ArgumentNullException("subPath");
				}
				// A whitespace-only sub-path is rejected as well, because Trim leaves it with
				// length zero.
				if (subPath.Trim().Length <= 0) {
					throw new ArgumentException(MobileResources.ExcEmptyStringNotAllowed, "subPath");
				}
				if (selector == null) {
					throw new ArgumentNullException("selector");
				}
				SubPath = subPath;
				BasePathSelector = selector;
			}

			public string SubPath {
				get;
				set;
			}
			public BasePathServiceSelectorDelegate BasePathSelector {
				get;
				set;
			}
		}
		#endregion

		#region Public interface

		/// <summary>
		/// Initializes platform path service object.
		/// </summary>
		protected PlatformPathServiceBase()
		{
		}
		#endregion
	}
}
