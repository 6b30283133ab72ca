/*
 * Searches the WPF element trees for the nearest ancestor or the first descendant of a given type
 * and returns it in an Opt that is empty when nothing matches.
 */
using System.Windows;
using System.Windows.Media;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;

namespace Ranorex.Controls.Wpf.Util
{
    public static class TreeHelper
    {
        public static Opt<T> FindFirstLogicalParent<T>(DependencyObject obj) where T : DependencyObject
        {
            // Starts at the parent, so obj itself is never returned even if it is a T.
            DependencyObject parent = LogicalTreeHelper.GetParent(obj);
            while (parent != null)
            {
                var typedParent = parent as T;
                if (typedParent != null)
                {
                    return typedParent.ToOpt();
                }
                parent = LogicalTreeHelper.GetParent(parent);
            }

            return new Opt<T>();
        }

        public static Opt<TChild> FindVisualChild<TChild>(DependencyObject obj) where TChild : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                var typedChild = child as TChild;
                if (typedChild != null)
                {
                    return new(typedChild);
                }
                else
                {
                    // Depth first: a child's whole subtree is searched before its next sibling, so
                    // a deep match under the first child wins over a direct match in a later
                    // child.
                    Opt<TChild> childOfChild = FindVisualChild<TChild>(child);
                    if (childOfChild.HasValue)
                    {
                        return childOfChild;
                    }
                }
            }
            return Opt<TChild>.None;
        }
    }
}
