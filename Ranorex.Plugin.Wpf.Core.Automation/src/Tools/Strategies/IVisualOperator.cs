/*
 * Declares visual queries and one action on a dependency object. IsVisible and both rectangle
 * getters return nullable values, so they can give no answer; IsVisual and IsVisible2D always
 * answer.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// Visual state and geometry of dependency objects.
    /// </summary>
    internal interface IVisualOperator
    {
        bool IsVisual(DependencyObject depo);

        bool? IsVisible(DependencyObject depo);

        bool IsVisible2D(DependencyObject depo);

        Rect? GetClientRectangle(DependencyObject depo);

        Rect? GetScreenRectangle(DependencyObject depo);

        void BringIntoView(DependencyObject depo);
    }
}
