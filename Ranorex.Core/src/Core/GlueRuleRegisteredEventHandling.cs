namespace Ranorex.Core
{
	/// <summary>
	/// The delegate sender{<see cref="Ranorex.Core.GlueRuleRegisteredEventArgs"/>} for
	/// the <see cref="Ranorex.Core.Extensions.GlueRuleRegistered"/> event.
	/// </summary>
	public delegate void GlueRuleRegisteredEventHandler(object sender, GlueRuleRegisteredEventArgs e);
}
