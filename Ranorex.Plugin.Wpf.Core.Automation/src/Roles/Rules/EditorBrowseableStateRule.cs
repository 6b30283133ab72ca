/*
 * Treats a type as a Decorator when its first EditorBrowsable attribute, inherited ones included,
 * has the state Never, or when its first DesignTimeVisible attribute says it is not visible. A
 * missing attribute makes the ?. chain yield null, which equals neither Never nor false, so the
 * type falls through to Unknown.
 */
using System.Linq;
using System.Windows;
using System.ComponentModel;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class EditorBrowseableStateRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            var type = dependencyObject.GetType();
            if (type.GetCustomAttributes(typeof(EditorBrowsableAttribute), true).OfType<EditorBrowsableAttribute>().FirstOrDefault()?.State == EditorBrowsableState.Never)
                return RanorexRole.Decorator;

            if (type.GetCustomAttributes(typeof(DesignTimeVisibleAttribute), true).OfType<DesignTimeVisibleAttribute>().FirstOrDefault()?.Visible == false)
                return RanorexRole.Decorator;

            return RanorexRole.Unknown;
        }

        internal static readonly IRoleTypeRule Instance = new EditorBrowseableStateRule();
    }
}
