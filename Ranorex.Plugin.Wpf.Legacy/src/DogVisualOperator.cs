using System;
using System.Linq;
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// Extension point for deciding when and <see cref="DependencyObject"/> corresponds to a visual we can work with
    /// </summary>
    internal sealed class DogVisualOperator : IVisualOperator
    {

        /// <summary>
        /// Singleton access.
        /// </summary>
        public static readonly IVisualOperator Instance = new DogVisualOperator();

        public static DependencyObject GetRepresentativeVisual(Wpf.DepoGroup dog)
        {
            // The leader is preferred; otherwise the first visual member is used, and the result
            // is null when none is visual.
            return DepoVisualOperator.Instance.IsVisual(dog.Leader) ?
                    dog.Leader
                    : dog.Members.FirstOrDefault(DepoVisualOperator.Instance.IsVisual);
        }

        /// <summary>
        /// Tells whether the group has a visual representative.
        /// </summary>
        /// <param name="depo">To be tested</param>
        /// <returns>True iff the group has a visual representative</returns>
        public bool IsVisual(DependencyObject depo)
        {
            // The cast throws for anything other than a DepoGroup, so this operator must only
            // receive groups.
            return GetRepresentativeVisual((DepoGroup)depo) != null;
        }

        /// <summary>
        /// Visibility of the representative.
        /// </summary>
        /// <param name="depo">A <see cref="DepoGroup"/>, null not allowed</param>
        /// <returns><c>false</c> iff there is no representative; otherwise the visibility of the representative</returns>
        public Nullable<bool> IsVisible(DependencyObject depo)
        {
            DependencyObject representative = GetRepresentativeVisual((DepoGroup)depo);
            // A group with no visual representative reports false, never null.
            if (representative == null)
                return false;
            return DepoVisualOperator.Instance.IsVisible(representative);
        }
        
        /// <summary>
        /// A item can be <see cref="IsVisual(DependencyObject)"/>, without being visible on screen.
        /// This method tells you is it is also visible on screen.
        /// </summary>
        /// <param name="depo">To be tested, null not allowed.</param>
        /// <returns>False iff there is no representative, or <see cref="IsVisible2D(DependencyObject)"/> is false for representative.</returns>
        public bool IsVisible2D(DependencyObject depo)
        {
            DependencyObject representative = GetRepresentativeVisual((DepoGroup)depo);
            return representative != null
                && DepoVisualOperator.Instance.IsVisible2D(representative);
        }

        /// <summary>
        /// WPF size query method.
        /// </summary>
        public Nullable<Rect> GetClientRectangle(DependencyObject depo)
        {
            DependencyObject representative = GetRepresentativeVisual((DepoGroup)depo);
            if (representative == null)
                return null;
            return DepoVisualOperator.Instance.GetClientRectangle(representative);
        }

        /// <summary>
        /// WPF position query method.
        /// </summary>
        public Nullable<Rect> GetScreenRectangle(DependencyObject depo)
        {
            DependencyObject representative = GetRepresentativeVisual((DepoGroup)depo);
            if (representative == null)
                return null;
            return DepoVisualOperator.Instance.GetScreenRectangle(representative);
        }

        /// <summary>
        /// Reveals a <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="depo">To be revealed.</param>
        /// <returns>Best effort if the <see cref="DepoGroup.Leader"/> or a member is displayable or a <see cref="Visual"/>.</returns>
        public void BringIntoView(DependencyObject depo)
        {
            DependencyObject representative = GetRepresentativeVisual((DepoGroup)depo);
            // A group with no visual representative is silently left as it is.
            if (representative == null)
                return;
            DepoVisualOperator.Instance.BringIntoView(representative);
        }
    }
}
