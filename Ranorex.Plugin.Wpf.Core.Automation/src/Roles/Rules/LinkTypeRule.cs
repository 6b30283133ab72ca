/*
 * Returns Link for any type whose short name contains Hyper anywhere, case-sensitively, such as
 * Hyperlink; all others get Unknown.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class LinkTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject.GetType().Name.Contains("Hyper"))
                return RanorexRole.Link;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new LinkTypeRule();
    }
}
