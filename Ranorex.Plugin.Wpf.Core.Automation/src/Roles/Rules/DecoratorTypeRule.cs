/*
 * Classifies elements that only decorate or lay out others, returning Decorator for framework
 * decorators, grid definitions, shapes and several name patterns. Unlike most rules, its tests
 * return different roles, so their order matters. A Panel stops the checks with Unknown, and two
 * later tests return Container rather than Decorator.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class DecoratorTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is Decorator)
                return RanorexRole.Decorator;

            if (dependencyObject is DefinitionBase)
                return RanorexRole.Decorator;

            // Matches any type whose namespace starts with System.Windows.Shapes, the namespace of
            // Rectangle; a null namespace gives false.
            if (dependencyObject.GetType().Namespace?.StartsWith(typeof(System.Windows.Shapes.Rectangle).Namespace) == true)
                return RanorexRole.Decorator;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "Shape"))
                return RanorexRole.Decorator;

            if (dependencyObject.GetType().Name.EndsWith("Decorator"))
                return RanorexRole.Decorator;

            // Panel is derived from FrameworkElement - it builds the visual tree - it is no decorator
            if (dependencyObject is Panel)
                return RanorexRole.Unknown;

            // Only non-Panel types reach this test. A Panel subclass whose name ends in Border
            // therefore gets Unknown, while a Panel whose name ends in Decorator was already
            // matched above.
            if (dependencyObject.GetType().Name.EndsWith("Border"))
                return RanorexRole.Decorator;

            if (dependencyObject.GetType().Name.EndsWith("Settings"))
                return RanorexRole.Decorator;

            if (dependencyObject.GetType().Name.EndsWith("Source"))
                return RanorexRole.Decorator;

            if (dependencyObject.GetType().Name.Contains("Axis"))
                return RanorexRole.Decorator;

            // Returns Container, not Decorator, for types with an inherited type whose name ends
            // in AdornerBase.
            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n.EndsWith("AdornerBase")))
                return RanorexRole.Container;

            if (dependencyObject.GetType().Name.Contains("Axis") && !(dependencyObject is Panel))
                return RanorexRole.Decorator;

            if (dependencyObject.GetType().Name.EndsWith("Definition"))
                return RanorexRole.Decorator;

            if (dependencyObject.GetType().Name.EndsWith("RadLine"))
                return RanorexRole.Decorator;

            // Content elements, such as the blocks and inlines of flow documents, that reach this
            // point become Container.
            if (dependencyObject is FrameworkContentElement)
                return RanorexRole.Container;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new DecoratorTypeRule();
    }
}
