/*
 * Finds the element under a point in a WPF visual tree and picks, among those hit, the one whose
 * detected role is most wanted. HitTest runs VisualTreeHelper.HitTest, whose filter callback
 * pushes each visible FrameworkElement it is offered onto a stack, while the result callback only
 * lets the walk go on. RefineCoolElement then reads that stack, taking a preference per element
 * from the role detector and a size from its client rectangle. The stack is never cleared, so each
 * instance serves one hit test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Remagined
{
    sealed class HitTestHandler
    {
        /// <summary>
        /// Enumerating a Stack yields the last pushed element first, so elements visited later are
        /// tried before earlier ones.
        /// </summary>
        private readonly Stack<DependencyObject> hitTestStack;
        private readonly IRoleDetector roleDetector;

        public HitTestHandler(IRoleDetector roleDetector)
        {
            hitTestStack = new Stack<DependencyObject>();
            this.roleDetector = roleDetector;
        }

        public DependencyObject HitTest(Visual visual, Point point)
        {
            VisualTreeHelper.HitTest(
                visual,
                HitTestFilterCallbackHandler,
                HitTestResultCallbackHandler,
                new PointHitTestParameters(point));

            if (hitTestStack.Count == 0)
            {
                return null;
            }

            return RefineCoolElement();
        }

        private HitTestFilterBehavior HitTestFilterCallbackHandler(DependencyObject potentialHitTestTarget)
        {
            // Elements that are not FrameworkElements are skipped, but their children are still
            // walked.
            if (!(potentialHitTestTarget is FrameworkElement element))
            {
                return HitTestFilterBehavior.ContinueSkipSelf;
            }

            // Hidden or collapsed elements drop out together with their whole subtree.
            if (element.Visibility != Visibility.Visible)
            {
                return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
            }

            hitTestStack.Push(element);

            return HitTestFilterBehavior.Continue;
        }

        private HitTestResultBehavior HitTestResultCallbackHandler(HitTestResult result)
        {
            return HitTestResultBehavior.Continue;
        }

        private DependencyObject RefineCoolElement()
        {
            // The thresholds are tried in this order and the first one that yields a candidate
            // wins; the last resort is the stacked element with the highest preference.
            return GetCoolElement(RoleEvaluator.PreferSolitudeAndHitMe) ?? GetCoolElement(RoleEvaluator.PreferSolitude) ??
                // When the default role is OK.
                GetCoolElement(Preference.MaxIgnore) ??
                // Issue a best guess.
                hitTestStack.MaxByOrDefault(m => GetPreference(m));
        }

        private DependencyObject GetCoolElement(Preference preference)
        {
            // Deferred query: Any, Max and FirstOrDefault each run it again, asking the role
            // detector again every time.
            IEnumerable<DependencyObject> candidates = hitTestStack.Where(m => GetPreference(m) >= preference);

            if (!candidates.Any())
            {
                return null;
            }

            Double maxLength = GetMaxClientRectangleRange(candidates);

            // Takes the first candidate whose width plus height is under 30% of the largest; with
            // a largest of 1000, a 100x150 element (0.25) is taken and a 200x150 one (0.35) is
            // passed over.
            return candidates.FirstOrDefault(m => GetSizeVarianceFraction(m, maxLength) < 0.3)
                // Machting on preference, size seems a bit blurry...
                ?? candidates.FirstOrDefault();
        }

        private Double GetMaxClientRectangleRange(IEnumerable<DependencyObject> depos)
        {
            return depos.Max(depo =>
                {
                    // A candidate without a client rectangle adds nothing to the largest size.
                    Rect? rect = DepoVisualOperator.Instance.GetClientRectangle(depo);

                    if (!rect.HasValue)
                    {
                        return 0d;
                    }

                    Size size = rect.Value.Size;

                    return size.Width + size.Height;
                }
            );
        }

        private Preference GetPreference(DependencyObject depo)
        {
            RanorexRole role = roleDetector.GetRole(depo).RanorexRole;

            return roleDetector.Preference.GetPreference(role);
        }

        private Double GetSizeVarianceFraction(DependencyObject depo, Double maxLength)
        {
            // With no sized candidate every element counts as small, so the first candidate wins.
            if (maxLength <= 0)
            {
                return 0;
            }

            Rect? rectTemp = DepoVisualOperator.Instance.GetClientRectangle(depo);

            if (!rectTemp.HasValue)
            {
                return 0;
            }

            Rect rect = rectTemp.Value;

            return (rect.Width + rect.Height) / maxLength;
        }
    }
}
