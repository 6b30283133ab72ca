/*
 * Holds the WinForms plugin's fixed strings and its single flavor object. Most rule names are
 * built by appending suffixes to the base winforms rule name. WinFormsFlavor creates its only
 * instance in a static constructor and passes "win32" to the Flavor base. It then caches that
 * instance's DisplayName and Name in static fields that other plugin code reads.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	internal static class WinFormsConstants
	{
		internal const string FlavorDescription = @"The .NET Windows Forms flavor.";
		internal const string FlavorDisplayName = "WinForms";
		/// <summary>
		/// Computed at type initialization, so it cannot be const; lowercasing "WinForms" gives
		/// "winforms", the same text as RuleName.
		/// </summary>
		internal static readonly string FlavorName = WinFormsConstants.FlavorDisplayName.ToLowerInvariant();

		internal const string PluginDescription = @"A plugin for .NET Windows Forms controls.";

		internal const string RuleName = @"winforms";
		internal const string PosRuleName = @"pos_winforms";
		internal const string RuleDescription = @"Replaces native window elements with .NET Windows Forms elements.";

		/// <summary>
		/// Joining two consts is itself a compile-time constant, giving "winforms_wpfhost".
		/// </summary>
		internal const string WpfRuleName = RuleName + "_wpfhost";
		internal const string WpfRuleDescription = @"Creates elements for .NET Windows Forms controls that are hosted by a WPF application.";


		internal const string FarPointRuleName = RuleName + "_farpoint";
		internal const string FarPointRuleDescription = @"Rule for FarPoint (GrapeCity) controls.";

		internal const string FarPointFpSpreadChildrenRuleName = RuleName + "_farpoint_fpspread_child";
		internal const string FarPointFpSpreadChildrenRuleDescription = @"Rule for FarPoint (GrapeCity) FpSpread children controls.";


		internal const string GcMultiRowRuleName = RuleName + "_gcmultirow";
		internal const string GcMultiRowRuleDescription = @"Rule for GcMultiRow (GrapeCity) controls.";

		internal const string GcMultiRowChildrenRuleName = RuleName + "_gcmultirow_child";
		internal const string GcMultiRowChildrenRuleDescription = @"Rule for GcMultiRow children controls.";

		internal const string GcMultiRowRowChildrenRuleName = RuleName + "_gcmultirow_rowchildren";
		internal const string GcMultiRowRowChildrenRuleDescription = @"Adds logical GcMultiRow rows and columns children.";

		/// <summary>
		/// Unlike the names around it, this one is not built from RuleName.
		/// </summary>
		internal const string GcMultiRowRowsAndColumnsRuleName = @"WinFormsGcMultiRowRowsAndColumnsRule";
		internal const string GcMultiRowRowsAndColumnsRuleDescription = @"Adds logical GcMultiRow rows and columns children.";
	}

	/// <summary>
	/// The .NET Windows Forms flavor.
	/// </summary>
	public class WinFormsFlavor : Flavor
	{
		internal static readonly string displayName;
		internal static readonly string name;
		private static readonly WinFormsFlavor instance;

		/// <summary>
		/// Static readonly fields can only be assigned here; instance is created first because
		/// displayName and name are read from it.
		/// </summary>
		static WinFormsFlavor()
		{
			instance = new WinFormsFlavor();
			displayName = instance.DisplayName;
			name = instance.Name;
		}

		/// <summary>
		/// Private, so the static constructor is the only place an instance is made.
		/// </summary>
		WinFormsFlavor() : base(WinFormsConstants.FlavorDisplayName, 
			WinFormsConstants.FlavorDescription, "win32") { }

		/// <summary>
		/// The one and only instance of a <see cref="WinFormsFlavor"/>.
		/// </summary>
		public static WinFormsFlavor Instance
		{
			get { return instance; }
		}
	}
}
