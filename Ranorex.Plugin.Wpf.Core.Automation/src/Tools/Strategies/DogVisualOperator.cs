using System.Linq;
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    /// <summary>
    /// Answers every query through one representative member, using DepoVisualOperator.
    /// </summary>
    internal sealed class DogVisualOperator : IVisualOperator
    {
        public static readonly IVisualOperator Instance = new DogVisualOperator();

        /// <summary>
        /// The leader is preferred when it is visual; otherwise the first visual member in order is
        /// used. Returns null when no member is visual.
        /// </summary>
        public static DependencyObject GetRepresentativeVisual(DepoGroup dog)
        {
            var leader = dog.Leader;
            if (DepoVisualOperator.Instance.IsVisual(leader)) return leader;
            return dog.MembersInOrder.FirstOrDefault(DepoVisualOperator.Instance.IsVisual);
        }

        // Impl.Note: Casting into Visual and/or comparing the type to Visual is not permitted, as actions need to apply to any Visuals, not just immediate ones.
        public bool IsVisual(DependencyObject depo)
        {
            return GetRepresentativeVisual((DepoGroup) depo) != null;
        }

        // Either true, false or null if not a visual
        public bool? IsVisible(DependencyObject depo)
        {
            var visual = GetRepresentativeVisual((DepoGroup) depo);
            // A group without a visual member yields false, not null.
            return visual != null ? DepoVisualOperator.Instance.IsVisible(visual) : false;
        }

        public bool IsVisible2D(DependencyObject depo)
        {
            var visual = GetRepresentativeVisual((DepoGroup) depo);
            return visual != null && DepoVisualOperator.Instance.IsVisible2D(visual);
        }

        // Returns null for non-visuals, an empty rectangle for item not rendered
        public Rect? GetClientRectangle(DependencyObject depo)
        {
            var visual = GetRepresentativeVisual((DepoGroup) depo);
            return visual != null ? DepoVisualOperator.Instance.GetClientRectangle(visual) : null;
        }

        // Returns null for non-visuals, an empty rectangle for item not rendered
        public Rect? GetScreenRectangle(DependencyObject depo)
        {
            var visual = GetRepresentativeVisual((DepoGroup) depo);
            return visual != null ? DepoVisualOperator.Instance.GetScreenRectangle(visual) : null;
        }

        public void BringIntoView(DependencyObject depo)
        {
            var visual = GetRepresentativeVisual((DepoGroup)depo);
            // Groups without a visual member are left untouched.
            if (visual == null) return;
            DepoVisualOperator.Instance.BringIntoView(visual);
        }
    }
}
