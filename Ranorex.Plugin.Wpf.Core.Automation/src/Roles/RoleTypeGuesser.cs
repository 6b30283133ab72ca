/*
 * Determines the RanorexRole of a WPF DependencyObject by asking an ordered chain of IRoleTypeRule
 * singletons and taking the first answer other than Unknown. GetRole checks the object's full type
 * name against a short exclusion list. Excluded types are recomputed on every call. All other
 * types go through a RoleTypeCache keyed by runtime type, with CalculateRole supplied as the
 * factory. Each RoleTypeGuesser owns its own cache, so results are not shared between instances.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Roles;
using Ranorex.Plugin.Wpf.Core.Roles.Rules;

namespace Ranorex.Plugin.Wpf.Core.Roles
{
    /// <summary>
    /// Guesses the <see cref="RanorexRole"/> of a <see cref="DependencyObject"/>.
    /// </summary>
    internal sealed class RoleTypeGuesser
    {
        /// <summary>
        /// Order matters because CalculateRole stops at the first rule that returns a role other
        /// than Unknown. Vendor-specific and automation-peer rules therefore win over generic type
        /// and name-suffix rules, and broad fallbacks such as ContainerTypeRule come late. For
        /// example, CheckBox derives from ButtonBase, but CheckBoxTypeRule runs before
        /// ButtonRoleTypeRule and claims it first. As an iterator, the sequence is produced lazily
        /// on each enumeration.
        /// </summary>
        private static IEnumerable<IRoleTypeRule> RoleTypeRules
        {
            get
            {
                yield return Rules.GrapeCityRule.Instance;
                yield return TelerikLookUpRole.Instance;
                yield return InfragisticsCustomHighPriorityRule.Instance;
                yield return AutomationPeerRule.Instance;
                yield return ContextMenuTypeRule.Instance;
                yield return TabPageListTypeRule.Instance;
                yield return StatusBarTypeRule.Instance;
                yield return RadioButtonTypeRule.Instance;
                yield return MenuItemTypeRule.Instance;
                yield return MenubarTypeRule.Instance;
                yield return CheckBoxTypeRule.Instance;
                yield return LinkTypeRule.Instance;
                yield return ProgressBarRoleTypeRule.Instance;
                yield return ButtonRoleTypeRule.Instance;
                yield return TreeTypeRule.Instance;
                yield return TableRoleTypeRule.Instance;
                yield return CellRoleTypeRule.Instance;
                yield return RowRoleTypeRule.Instance;
                yield return IndicatorTypeRule.Instance;
                yield return ToolBarTypeRule.Instance;
                yield return TitleBarTypeRule.Instance;
                yield return ToolTipTypeRule.Instance;
                yield return TreeItemTypeRule.Instance;
                yield return ColumnTypeRule.Instance;
                yield return ComboBoxTypeRule.Instance;
                yield return DateTimeTypeRule.Instance;
                yield return TextTypeRule.Instance;
                yield return FormTypeRule.Instance;
                yield return ForeignTypeRule.Instance;
                yield return GripTypeRule.Instance;
                yield return PictureTypeRule.Instance;
                yield return TabItemTypeRule.Instance;
                yield return ListTypeRule.Instance;
                yield return ListItemTypeRule.Instance;
                yield return ScrollBarTypeRule.Instance;
                yield return SeparatorTypeRule.Instance;
                yield return SliderTypeRule.Instance;
                yield return DecoratorTypeRule.Instance;
                yield return ContainerTypeRule.Instance;
                yield return EditorBrowseableStateRule.Instance;
                yield return InfragisticsCustomLowPriorityRule.Instance;
            }
        }

        internal const string DataGridColumnHeaderName = "System.Windows.Controls.Primitives.DataGridColumnHeader";

        /// <summary>
        /// Lists types whose role can differ between instances of the same type. CellRoleTypeRule
        /// resolves DataGridColumnHeader to Cell only when its Column property is non-null, so a
        /// single per-type cached result could be wrong for other headers.
        /// </summary>
        private static readonly string[] doNotCacheFilter =
        {
            DataGridColumnHeaderName
        };

        private readonly RoleTypeCache cache;

        public RoleTypeGuesser()
        {
            this.cache = new RoleTypeCache();
        }

        /// <summary>
        /// Gets the corresponding <see cref="RanorexRole"/> for a <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="depo">The source <see cref="DependencyObject"/>.</param>
        /// <returns>The corresponding <see cref="RanorexRole"/>.</returns>
        public RanorexRole GetRole(DependencyObject depo)
        {
            var type = depo.GetType();

            if (doNotCacheFilter.Contains(depo.GetType().FullName))
            {
                return CalculateRole(depo);
            }

            // The lambda captures this particular depo, while the cache key is only its type.
            return this.cache.GetOrAdd(type, () => CalculateRole(depo));
        }

        private static RanorexRole CalculateRole(DependencyObject depo)
        {
            // Select is lazy, so rules run one at a time and later rules are skipped after a
            // match. If every rule yields Unknown, FirstOrDefault returns default(RanorexRole),
            // which is the enum's zero value.
            return RoleTypeRules.Select(f => f.GetRole(depo)).FirstOrDefault(g => g != RanorexRole.Unknown);
        }
    }
}
