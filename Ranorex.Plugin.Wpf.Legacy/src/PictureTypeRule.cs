/*
 * Decides whether a WPF element counts as a picture by running a fixed series of type and name
 * tests, returning Picture on the first hit and Unknown if none match.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
    internal class PictureTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new PictureTypeRule();

        private readonly Regex MatchImage = RegExUtil.AllowCamelCaseWord("Image");
        private readonly Regex MatchIcon = RegExUtil.AllowCamelCaseWord("Icon");

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            var name = dependencyObject.GetType().Name;
            var hierarchy = TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType());
            if(dependencyObject is Image)
            {
                return RanorexRole.Picture;
            }

            if(name.Contains("Barcode"))
            {
                return RanorexRole.Picture;
            }

            // These lineage tests compare simple type names only, so unrelated types that share
            // one of these names also match.
            if(hierarchy.Select(t => t.Name).Any(n => n == "ChartElement"))
            {
                return RanorexRole.Picture;
            }

            if(hierarchy.Select(t => t.Name).Any(n => n == "BarcodeBase"))
            {
                return RanorexRole.Picture;
            }

            if(hierarchy.Select(t => t.Name).Any(n => n.EndsWith("ChartBase")))
            {
                return RanorexRole.Picture;
            }

            // Example: ImageButton and UserIcon match, while ImageDecorator and IconPresenter are
            // rejected by the suffix test; a lowercase image in the name does not match because
            // the pattern is case-sensitive.
            if ((MatchImage.IsMatch(name) || MatchIcon.IsMatch(name)) &&
                !(name.EndsWith("Decorator") || name.EndsWith("Presenter")))
            {
                return RanorexRole.Picture;
            }

            return RanorexRole.Unknown;
        }
    }
}
