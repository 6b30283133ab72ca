/*
 * Finds the first descendant of type T in the visual tree with a depth-first, pre-order search.
 * The result is wrapped in an Opt that is empty when no match exists.
 */
using System.Windows;
using System.Windows.Media;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Extensions
{
    public static class DependencyObjectExtensions
    {
        public static Opt<T> GetDescendantOfType<T>(this DependencyObject depObj) where T : DependencyObject
        {
            return GetChildOfTypeInternal<T>(depObj).ToOpt();
        }

        private static T? GetChildOfTypeInternal<T>(DependencyObject depObj) where T: DependencyObject
        {
            depObj.CheckNotNull(nameof(depObj));

            (depObj as FrameworkElement)?.ApplyTemplate();
            // ApplyTemplate runs first so that an element whose template has not been applied yet
            // exposes its template children. The start object itself is never tested against T.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child as T is T result)
                {
                    return result;
                }

                var subchild = GetChildOfTypeInternal<T>(child);
                if (subchild is T result2)
                {
                    return result2;
                }
            }

            return null;
        }
    }
}
