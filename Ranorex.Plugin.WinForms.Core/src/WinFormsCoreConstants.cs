/*
 * Holds the names and descriptions that identify the .NET Core Windows Forms flavor, its plugin
 * and its element rules.
 */
using System;

namespace Ranorex.Plugin
{
    internal static class WinFormsCoreConstants
    {
        /// <summary>
        /// Set at type initialization by lower-casing the display name, which gives
        /// "winforms.core"; changing FlavorDisplayName changes this value too.
        /// </summary>
        internal static readonly string FlavorName = FlavorDisplayName.ToLowerInvariant();
        internal const string FlavorDescription = "The .NET Core Windows Forms flavor.";
        /// <summary>
        /// Also used as the category under which WinFormsCoreConfiguration lists its options.
        /// </summary>
        internal const string FlavorDisplayName = "WinForms.Core";

        internal const string PluginDescription = "A plugin for .NET Core Windows Forms controls.";

        /// <summary>
        /// Each rule name constant has a matching Description constant next to it.
        /// </summary>
        internal const string RuleName = "winforms_core";
        internal const string RuleDescription = "Replaces native window elements with .NET Core Windows Forms elements.";

        /// <summary>
        /// This rule covers Windows Forms controls hosted inside a WPF Core application, separate
        /// from the plain replacement rule above.
        /// </summary>
        internal const string WpfRuleName = "winforms_core_wpfhost";
        internal const string WpfRuleDescription = "Creates elements for .NET Core Windows Forms controls that are hosted by a WPF Core application.";

        internal const string FarPointRuleName = "winforms_core_farpoint";
        internal const string FarPointRuleDescription = "Rule for FarPoint (GrapeCity) controls.";

        internal const string FarPointFpSpreadChildrenRuleName = "winforms_core_farpoint_fpspread_child";
        internal const string FarPointFpSpreadChildrenRuleDescription = "Rule for FarPoint (GrapeCity) FpSpread children controls.";

        internal const string GcMultiRowRuleName = "winforms_gcmultirow";
        internal const string GcMultiRowRuleDescription = "Rule for GcMultiRow (GrapeCity) controls.";

        internal const string GcMultiRowChildrenRuleName = "winforms_gcmultirow_child";
        internal const string GcMultiRowChildrenRuleDescription = "Rule for GcMultiRow children controls.";

        internal const string GcMultiRowRowChildrenRuleName = "winforms_gcmultirow_rowchildren";
        internal const string GcMultiRowRowChildrenRuleDescription = "Adds logical GcMultiRow rows and columns children.";

        internal const string GcMultiRowRowsAndColumnsRuleName = "WinFormsGcMultiRowRowsAndColumnsRule";
        internal const string GcMultiRowRowsAndColumnsRuleDescription = "Adds logical GcMultiRow rows and columns children.";
    }
}
