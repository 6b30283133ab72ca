using System;
using JetBrains.Annotations;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// <see cref="RanorexRole"/>-based priority evaluator. An instance of this class tells how much a WPF element is preferred as a candidate for <see cref="RanorexRole"/> variable <c>role</c>.
    /// </summary>
    internal sealed class RoleEvaluator : IRolePreference
    {
        /// <summary>
        /// Maps each role to a fixed Preference built from three base values. The results order as:
        /// Foreign (PreferSolitude, 23) above the interactive item roles (13), above bars, tables
        /// and text (3), above Desktop, List and similar roles (1), above Container (Ambiguous, 0),
        /// above Unknown (PreferIgnore, -1) and Decorator (PreferIgnore, -11).
        /// </summary>
        [NotNull]
        public static readonly IRolePreference Instance = new RoleEvaluator();
        [NotNull]
        public static readonly Preference PreferIgnore = new Preference(PreferenceClass.PreferIgnore, -1);
        [NotNull]
        public static readonly Preference Ambiguous = new Preference(PreferenceClass.Ambiguous, 0);
        [NotNull]
        public static readonly Preference PreferSolitude = new Preference(PreferenceClass.PreferSolitude, 1);
        /// <summary>
        /// PreferSolitude raised by 2, giving (PreferSolitude, 3).
        /// </summary>
        [NotNull]
        public static readonly Preference PreferSolitudeAndHitMe = PreferSolitude.AddPriority(2);

        public Preference GetPreference(RanorexRole role)
        {
            switch (role)
            {
            case RanorexRole.Container:
                return Ambiguous;

            case RanorexRole.Foreign:
                // 3 + 20 = 23, the highest result, so a Foreign element outranks every other role.
                return PreferSolitudeAndHitMe.AddPriority(20);

            case RanorexRole.Decorator:
                // -1 - 10 = -11, the lowest result.
                return PreferIgnore.AddPriority(-10);

            case RanorexRole.Unknown:
                return PreferIgnore;

            case RanorexRole.Desktop:
            case RanorexRole.Form:
            case RanorexRole.Host:
            case RanorexRole.List:
            case RanorexRole.Picture:
            case RanorexRole.TabPageList:
            case RanorexRole.Tree:
                return PreferSolitude;

            case RanorexRole.StatusBar:
            case RanorexRole.MenuBar:
            case RanorexRole.Table:
            case RanorexRole.Text:
            case RanorexRole.ToolBar:
                return PreferSolitudeAndHitMe;

            case RanorexRole.TabPage:
            case RanorexRole.Button:
            case RanorexRole.Cell:
            case RanorexRole.CheckBox:
            case RanorexRole.Column:
            case RanorexRole.ComboBox:
            case RanorexRole.ContextMenu:
            case RanorexRole.DateTime:
            case RanorexRole.Grip:
            case RanorexRole.Indicator:
            case RanorexRole.Link:
            case RanorexRole.ListItem:
            case RanorexRole.MenuItem:
            case RanorexRole.ProgressBar:
            case RanorexRole.RadioButton:
            case RanorexRole.Row:
            case RanorexRole.ScrollBar:
            case RanorexRole.Separator:
            case RanorexRole.Slider:
            case RanorexRole.TitleBar:
            case RanorexRole.ToolTip:
            case RanorexRole.TreeItem:
                // 3 + 10 = 13.
                return PreferSolitudeAndHitMe.AddPriority(10);

            default:
                // Any role value without a case here throws, so a newly added role needs a case
                // before it can be evaluated.
                throw new ArgumentOutOfRangeException("role", "RanorexRole " + role + " is unknown to priority evaluator.");
            }
        }
    }
}
