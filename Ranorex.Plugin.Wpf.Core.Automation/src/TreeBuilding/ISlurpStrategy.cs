/*
 * Lets a grouping step ask whether an element, given its detected role, may join the given group,
 * and then try to add it to that group.
 */
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding
{
    /// <summary>
    /// Decides which elements join a group.
    /// </summary>
    internal interface ISlurpStrategy
    {
        bool CanSlurpNextElement(IReadOnlyDepoGroup group, DependencyObject depo, RanorexRole detectedRole);

        Remagined.SlurpResult TrySlurpNextElement(IReadOnlyDepoGroup group, DependencyObject depo, RanorexRole detectedRole);
    }
}
