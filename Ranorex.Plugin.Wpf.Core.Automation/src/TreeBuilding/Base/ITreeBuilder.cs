using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Ranorex.Plugin.Wpf.Core.TreeBuilding;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Base
{
    /// <summary>
    /// Builds the element tree that the automation shows: roots, live children, lineages and hit tests.
    /// </summary>
    internal interface ITreeBuilder
    {
        DependencyObject RefineRootElement(DependencyObject root);

        bool UpdateElement(DependencyObject element);

        IEnumerable<DependencyObject> GetLiveChildren(DependencyObject start, DependencyObject apparentParent);

        IEnumerable<DependencyObject> GetLineageChildren(DependencyObject start, IStrauch<DependencyObject> lineage);

        IStrauch<DependencyObject> GetStrauchFrom(DependencyObject start);

        DependencyObject HitTest(Visual visual, Point screenPoint);
    }
}
