using System;
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// Umbrella implementation for deciding when and <see cref="DependencyObject"/> corresponds to a visual we can work with
    /// </summary>
    internal sealed class NullVisualOperator : IVisualOperator
    {

        /// <summary>
        /// Singleton access.
        /// </summary>
        public static readonly IVisualOperator Instance = new NullVisualOperator();

        /// <summary>
        /// Returns <c>false</c>.
        /// </summary>
        public bool IsVisual(DependencyObject depo)
        {
            // The null operator treats every object as not visual, so callers that check this
            // first never reach the queries below.
            return false;
        }

        /// <summary>
        /// Returns <c>false</c>.
        /// </summary>
        public Nullable<bool> IsVisible(DependencyObject depo)
        {
            // Unlike the nullable contract elsewhere, this never returns null: every object is
            // reported as not visible.
            return false;
        }
        
        /// <summary>
        /// Returns <c>false</c>.
        /// </summary>
        public bool IsVisible2D(DependencyObject depo)
        {
            return false;
        }

        /// <summary>
        /// Returns <c>null</c>.
        /// </summary>
        public Nullable<Rect> GetClientRectangle(DependencyObject depo)
        {
            // No size is known, so null rather than an empty rectangle is returned.
            return null;
        }

        /// <summary>
        /// Returns <c>null</c>.
        /// </summary>
        public Nullable<Rect> GetScreenRectangle(DependencyObject depo)
        {
            return null;
        }

        /// <summary>
        /// Doesn't do anything.
        /// </summary>
        public void BringIntoView(DependencyObject depo)
        {
            //nothing
        }
    }
}
