/*
 * Decides whether a WPF element shows or edits text, returning Text on the first test that matches
 * and Unknown when none do. Built-in WPF text controls and their subclasses are caught with is
 * tests. Other types are caught by name, either anywhere in the chain
 * TypeHelper.GetInheritanceHierarchy yields or as a suffix of the runtime type's own name. Every
 * match gives the same role, so the order of the tests affects only how many of them run, not the
 * result.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class TextTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole( DependencyObject dependencyObject )
        {
            // These is tests also match subclasses and are false for null. A null argument
            // therefore falls through to the first name test, where GetType throws.
            if ( dependencyObject is TextBox )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject is TextBlock )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject is AccessText )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject is DocumentPageView )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject is FlowDocumentPageViewer )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject is FlowDocumentScrollViewer )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject is RichTextBox )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject is PasswordBox )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject is Label )
            {
                return RanorexRole.Text;
            }
            
            // This test compares full names, so only System.Windows.Controls.TextBoxView itself
            // matches, wherever it appears in the yielded chain, and no compile-time access to
            // that type is needed.
            if ( TypeHelper.GetInheritanceHierarchy( dependencyObject.GetType() )
                           .Select( t => t.FullName )
                           .Any( n => n == "System.Windows.Controls.TextBoxView" ) )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject.GetType().Name.EndsWith( "RibbonTwoLineText" ) )
            {
                return RanorexRole.Text;
            }
            
            // Simple-name tests ignore namespaces, so a TextEditBase from any namespace or
            // assembly counts. Each of these four tests calls GetInheritanceHierarchy again and
            // walks a fresh result.
            if ( TypeHelper.GetInheritanceHierarchy( dependencyObject.GetType() )
                           .Select( t => t.Name )
                           .Any( n => n == "TextEditBase" ) )
            {
                return RanorexRole.Text;
            }
            
            if ( TypeHelper.GetInheritanceHierarchy( dependencyObject.GetType() )
                           .Select( t => t.Name )
                           .Any( n => n == "SearchControl" ) )
            {
                return RanorexRole.Text;
            }
            
            if ( TypeHelper.GetInheritanceHierarchy( dependencyObject.GetType() )
                           .Select( t => t.Name )
                           .Any( n => n == "RichEditControl" ) )
            {
                return RanorexRole.Text;
            }
            
            if ( TypeHelper.GetInheritanceHierarchy( dependencyObject.GetType() )
                           .Select( t => t.Name )
                           .Any( n => n == "InplaceBaseEdit" ) )
            {
                return RanorexRole.Text;
            }
            
            // Suffix tests look only at the runtime type's own name, not at its bases. A type
            // named FancyTextBlock or PriceLabel returns Text here, while a subclass of such a
            // type with an unrelated name is not matched by these tests.
            if ( dependencyObject.GetType().Name.EndsWith( "TextBlock" ) )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject.GetType().Name.EndsWith( "Label" ) )
            {
                return RanorexRole.Text;
            }
            
            if ( dependencyObject.GetType().Name.EndsWith( "AutoCompleteBox" ) )
            {
                return RanorexRole.Text;
            }
            
            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new TextTypeRule();
    }
}
