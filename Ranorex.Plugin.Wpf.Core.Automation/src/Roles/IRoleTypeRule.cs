using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Roles
{
    /// <summary>
    /// One rule of role detection: the role it recognizes for a dependency object, or Unknown.
    /// </summary>
    internal interface IRoleTypeRule
    {
        RanorexRole GetRole(DependencyObject dependencyObject);
    }
}
