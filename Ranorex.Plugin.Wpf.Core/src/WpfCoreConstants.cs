/*
 * Defines the string constants that name the WPF.Core flavor and its tree rules, each rule name
 * paired with the description text that goes with it.
 */
namespace Ranorex.Plugin
{
	internal static class WpfCoreConstants
	{
		public const string FlavorDisplayName = "WPF.Core";
		/// <summary>
		/// Declared static readonly rather than const because a method call cannot form a constant;
		/// it is computed once at type initialization, so "WPF.Core" becomes "wpf.core".
		/// </summary>
		internal static readonly string FlavorName = FlavorDisplayName.ToLowerInvariant();

		internal const string RootRuleName = "wpf_core_root";

		internal const string RootRuleDescription =
			@"Creates WPF root elements if needed.";

		internal const string ChildrenRuleName = "wpf_core_children";

		internal const string ChildrenRuleDescription =
			@"Created WPF nodes for fun and profit.";

		internal const string HwndHostRuleName = "wpf_core_hwndhost";

		internal const string HwndHostRuleDescription =
			@"Creates elements for native windows that are hosted by a WPF application.";

		internal const string ChildWin32RuleName = "wpf_core_child_win32";

		internal const string ChildWin32RuleDescription =
			@"Creates elements for WPF components that are wrappers for some other technologies.";

		/// <summary>
		/// Unlike the rule names above, the two grid rule names use the plain wpf_ prefix without
		/// core.
		/// </summary>
		internal const string GcSpreadGridRuleName = "wpf_gcspreadgrid";

		internal const string GcSpreadGridDescription =
			@"Creates element for GrapeCity WPF SpreadGrid control";

		internal const string GcSpreadGridChildrenRuleName = "wpf_gcspreadgridchildren";

		internal const string GcSpreadGridChildrenDescription =
			@"Creates elements for GrapeCity WPF SpreadGrid children controls.";
	}
}
