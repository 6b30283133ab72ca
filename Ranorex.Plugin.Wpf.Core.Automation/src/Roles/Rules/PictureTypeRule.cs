/*
 * Decides whether a WPF object should get the Picture role. It runs a fixed sequence of checks and
 * the first match returns: the WPF Image type, a "Barcode" substring in the runtime type name,
 * names of types in the inheritance hierarchy, and two camel-case word regexes. Objects that pass
 * none of these get Unknown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class PictureTypeRule : IRoleTypeRule
    {
		/// <summary>
		/// Shared instance; the rule keeps no per-call state, so one object serves every lookup.
		/// </summary>
		public static readonly IRoleTypeRule Instance = new PictureTypeRule();
        // When a new <Icon|Image> derived type is created in this assembly, then this should match
        readonly Regex MatchImage = RegExUtil.AllowCamelCaseWord("Image");
        readonly Regex MatchIcon = RegExUtil.AllowCamelCaseWord("Icon");

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            var typeName = dependencyObject.GetType().Name;
            var typeHierarchy = TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType());

            if (dependencyObject is Image)
            {
                return RanorexRole.Picture;
            }

            if (typeName.Contains("Barcode"))
                return RanorexRole.Picture;

            if (typeHierarchy.Select(t => t.Name).Any(n => n == "ChartElement"))
                return RanorexRole.Picture;

            if (typeHierarchy.Select(t => t.Name).Any(n => n == "BarcodeBase"))
                return RanorexRole.Picture;

            // Suffix match, so any base type named like "XyChartBase" qualifies.
            if (typeHierarchy.Select(t => t.Name).Any(n => n.EndsWith("ChartBase")))
                return RanorexRole.Picture;

            // Each regex needs the word followed by a word boundary or an uppercase letter:
            // "ImageControl" and "myCustomIcon" match, "Imagery" does not.
            if(MatchImage.IsMatch(typeName) || MatchIcon.IsMatch(typeName)) // match classes like CustomImage, myCustomIcon, ImageControl
            {
                // Names that pass the regex but end in "Decorator" or "Presenter" are excluded, so
                // "ImagePresenter" gets Unknown.
                if (typeName.EndsWith("Decorator") || typeName.EndsWith("Presenter"))
                    return RanorexRole.Unknown;

                return RanorexRole.Picture;
            }

            return RanorexRole.Unknown;
        }
    }
}
