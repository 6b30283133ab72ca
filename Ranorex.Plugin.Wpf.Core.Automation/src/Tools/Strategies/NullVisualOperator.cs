using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// Used for objects never treated as visuals. Every query answers false or null, and
    /// BringIntoView does nothing.
    /// </summary>
    internal sealed class NullVisualOperator : IVisualOperator
    {
        /// <summary>
        /// Stateless, so one shared instance serves all callers.
        /// </summary>
        public static readonly IVisualOperator Instance = new NullVisualOperator();

        public bool IsVisual(DependencyObject depo)
        {
            return false;
        }

        // Either true, false or null if not a visual
        public bool? IsVisible(DependencyObject depo)
        {
            return false;
        }

        public bool IsVisible2D(DependencyObject depo)
        {
            return false;
        }

        // Returns null for non-visuals, an empty rectangle for item not rendered
        public Rect? GetClientRectangle(DependencyObject depo)
        {
            return null;
        }

        // Returns null for non-visuals, an empty rectangle for item not rendered
        public Rect? GetScreenRectangle(DependencyObject depo)
        {
            return null;
        }

        public void BringIntoView(DependencyObject depo)
        {
        }
    }
}
