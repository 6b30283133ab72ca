/*
 * Plugin named root that supplies the core role capabilities, with no flavors, glue rules or
 * adapter types.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Core
{
	internal class RolesPlugin : FlavorPlugin
	{
		public RolesPlugin()
			: base( "root", "", "", Role.AllCoreCapabilities,
			       new Flavor[] {}, new LineageGlueRule[] {}, new KeyValuePair<string, Type>[] {})
		{}
	}
}
