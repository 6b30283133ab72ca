/*
 * Decides whether a WPF element counts as text, returning Text on the first test that matches and
 * Unknown when none does. First come type tests against built-in WPF text controls, then searches
 * of the type's inheritance chain by name, then suffix checks on the short type name. Every match
 * yields the same role, so the order changes only how much work a call does, not its result.
 */
using System.Linq;
using System.Windows;
namespace Ranorex.Plugin.Wpf
{
    internal class TextTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new TextTypeRule();
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is System.Windows.Controls.TextBox)
            {
                return RanorexRole.Text;
            }

            if (dependencyObject is System.Windows.Controls.TextBlock)
            {
                return RanorexRole.Text;
            }

            if (dependencyObject is System.Windows.Controls.AccessText)
            {
                return RanorexRole.Text;
            }

            if (dependencyObject is System.Windows.Controls.Primitives.DocumentPageView)
            {
                return RanorexRole.Text;
            }

            if (dependencyObject is System.Windows.Controls.FlowDocumentPageViewer)
            {
                return RanorexRole.Text;
            }

            if (dependencyObject is System.Windows.Controls.FlowDocumentScrollViewer)
            {
                return RanorexRole.Text;
            }

            if (dependencyObject is System.Windows.Controls.RichTextBox)
            {
                return RanorexRole.Text;
            }

            if (dependencyObject is System.Windows.Controls.PasswordBox)
            {
                return RanorexRole.Text;
            }
            
            if (dependencyObject is System.Windows.Controls.Label)
            {
                return RanorexRole.Text;
            }

            
            // Compares full names of the types that TypeHelper.GetInheritanceHierarchy returns for
            // the runtime type, so the namespace must match exactly.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType())
                .Select(t => t.FullName)
                .Any(n => n == "System.Windows.Controls.TextBoxView"))
            {
             
                return RanorexRole.Text;
            }

            if (dependencyObject.GetType().Name.EndsWith("RibbonTwoLineText"))
            {
                return RanorexRole.Text;
            }

            // Unlike the check above, these four compare short names only. A type called
            // TextEditBase, SearchControl, RichEditControl or InplaceBaseEdit in any namespace
            // counts.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType())
                .Select(t => t.Name)
                .Any(n => n == "TextEditBase"))
            {
                return RanorexRole.Text;
            }

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType())
                .Select(t => t.Name)
                .Any(n => n == "SearchControl"))
            {
                return RanorexRole.Text;
            }

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType())
                .Select(t => t.Name)
                .Any(n => n == "RichEditControl"))
            {
                return RanorexRole.Text;
            }

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType())
                .Select(t => t.Name)
                .Any(n => n == "InplaceBaseEdit"))
            {
                return RanorexRole.Text;
            }

            // Suffix tests use the short name without namespace, through the culture-sensitive
            // default of string.EndsWith. For example, CustomTextBlock matches but TextBlockPanel
            // does not. A generic type's short name ends in a backtick and arity, so it never
            // matches.
            if (dependencyObject.GetType().Name.EndsWith("TextBlock"))
            {
                return RanorexRole.Text;
            }

            // Only types that are not a WPF Label or a subclass of it reach here, since those
            // returned earlier.
            if (dependencyObject.GetType().Name.EndsWith("Label"))
            {
                return RanorexRole.Text;
            }

            if (dependencyObject.GetType().Name.EndsWith("AutoCompleteBox"))
            {
                return RanorexRole.Text;
            }

            return RanorexRole.Unknown;
        }

    }
}
