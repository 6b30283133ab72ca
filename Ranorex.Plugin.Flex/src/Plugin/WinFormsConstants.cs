/*
 * Holds the fixed name and description strings for a Windows Forms flavor, its plugin and a set of
 * rules that build its elements. Apart from one lower-cased name, nothing here runs; every member
 * is text that other code reads.
 */
using System;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin
{
	static class WinFormsConstants
	{
		/// <summary>
		/// The flavor, plugin and base rule each get a short name and a human-readable description;
		/// the descriptions are display text and nothing in this class parses them.
		/// </summary>
		internal const string FlavorDescription = "The .NET Windows Forms flavor.";
		internal const string FlavorDisplayName = "WinForms";
		internal const string PluginDescription = "A plugin for .NET Windows Forms controls.";
		internal const string RuleName = "winforms";
		internal const string PosRuleName = "pos_winforms";
		internal const string RuleDescription = "Replaces native window elements with .NET Windows Forms elements.";
		/// <summary>
		/// This value cannot be a const because ToLowerInvariant is a method call, so it is set
		/// when the type initializes; for this input it yields "winforms", the same text as
		/// RuleName.
		/// </summary>
		internal static readonly string FlavorName = "WinForms".ToLowerInvariant();
		/// <summary>
		/// Rules for hosted and child controls reuse the "winforms" base name with an underscore
		/// suffix.
		/// </summary>
		internal const string WpfRuleName = "winforms_wpfhost";
		internal const string WpfRuleDescription = "Creates elements for .NET Windows Forms controls that are hosted by a WPF application.";
		internal const string FarPointRuleName = "winforms_farpoint";
		internal const string FarPointRuleDescription = "Rule for FarPoint (GrapeCity) controls.";
		internal const string FarPointFpSpreadChildrenRuleName = "winforms_farpoint_fpspread_child";
		internal const string FarPointFpSpreadChildrenRuleDescription = "Rule for FarPoint (GrapeCity) FpSpread children controls.";
		internal const string GcMultiRowRuleName = "winforms_gcmultirow";
		internal const string GcMultiRowRuleDescription = "Rule for GcMultiRow (GrapeCity) controls.";
		internal const string GcMultiRowChildrenRuleName = "winforms_gcmultirow_child";
		internal const string GcMultiRowChildrenRuleDescription = "Rule for GcMultiRow children controls.";
		internal const string GcMultiRowRowChildrenRuleName = "winforms_gcmultirow_rowchildren";
		internal const string GcMultiRowRowChildrenRuleDescription = "Adds logical GcMultiRow rows and columns children.";
		/// <summary>
		/// This rule name is in PascalCase with no underscores, so code that matches rule names by
		/// the "winforms_" prefix or compares them case-sensitively treats it differently from the
		/// names above.
		/// </summary>
		internal const string GcMultiRowRowsAndColumnsRuleName = "WinFormsGcMultiRowRowsAndColumnsRule";
		internal const string GcMultiRowRowsAndColumnsRuleDescription = "Adds logical GcMultiRow rows and columns children.";
	}
}
