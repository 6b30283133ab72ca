using System;

namespace Ranorex.Core
{
	/// <summary>
	/// EventArgs class for the GlueRuleRegistered event of an Flavor instance.
	/// Provides access to the glue rule that has been registered.
	/// </summary>
	public class GlueRuleRegisteredEventArgs : EventArgs
	{
		/// <summary>
		/// Creates a new instance of the GlueRuleRegisteredEventArgs class.
		/// </summary>
		/// <param name="glueRule"></param>
		public GlueRuleRegisteredEventArgs(LineageGlueRule glueRule)
		{
			GlueRule = glueRule;
		}

		/// <summary>
		/// The glue rule that has been registered
		/// </summary>
		public LineageGlueRule GlueRule {
			get;
			private set;
		}
	}
}
