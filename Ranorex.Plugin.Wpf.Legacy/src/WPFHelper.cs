/*
 * Scrolls a ScrollBar by moving the ScrollViewer found in its visual lineage, and rebuilds the
 * element chain under a point through the tree builder. FromPointHelper hit-tests, then GetLineage
 * walks downward from the refined top of the builder's lineage.
 */
namespace Ranorex.Plugin.Wpf
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Ranorex.Plugin.Wpf.Common;
using Item = Ranorex.Plugin.Wpf.Common.Unit;
using Ranorex.Plugin.Wpf.SWP;

internal static class WpfDirtyScrolling
{
public static Res<Item, WpfError> TryScrollScrollBar(DependencyObject depo, double value)
{
var asScrollBar = depo as ScrollBar;
if (asScrollBar != null)
{
// Values outside Minimum to Maximum throw. A ScrollBar with no ScrollViewer in its lineage returns
// null, as does any object that is not a ScrollBar.
if(value < asScrollBar.Minimum || asScrollBar.Maximum < value)
{
throw new ArgumentOutOfRangeException("value");
}
var scrollViewerSw = VisualHelper.GetVisualLineage(depo)
.Skip(1)
.FirstOrDefault(x => x is ScrollViewer);
if (scrollViewerSw == null)
{
return null;
}
var scrollViewer = (ScrollViewer) scrollViewerSw;
// Maps the value onto the viewer's scrollable extent, e.g. Min 0, Max 200, value 50 with
// ScrollableHeight 400 gives offset 100. Min equal to Max gives offset 0.
var percent = asScrollBar.Maximum > asScrollBar.Minimum
? (value - asScrollBar.Minimum) / (asScrollBar.Maximum - asScrollBar.Minimum)
: 0;
// Picks the extent that matches the bar's orientation; the offset is then applied to that same
// axis.
var verticalOffset = (asScrollBar.Orientation == Orientation.Horizontal ?
scrollViewer.ScrollableWidth : scrollViewer.ScrollableHeight) * percent;
if (asScrollBar.Orientation == Orientation.Horizontal)
{
scrollViewer.ScrollToHorizontalOffset(verticalOffset);
}
else
{
scrollViewer.ScrollToVerticalOffset(verticalOffset);
}
// The bar's own Value is set after the viewer scrolls, so it reports the requested value.
asScrollBar.Value = value;
return WpfResult.Nil();
}
return null;
}
}
internal static class FromPointHelper
{
public static IEnumerable<DependencyObject> GetDependencyObjectLineageFromPointPlain(
ClientContext ctx,
Visual visual,
Point point)
{
var hit = ctx.TreeBuilder.HitTest(visual, point);
if(hit == null)
{
// No hit yields null rather than an empty sequence.
return null;
}
return GetLineage(ctx.TreeBuilder, hit);
}

public static IEnumerable<DependencyObject> GetLineage(ITreeBuilder tb, DependencyObject bottom)
{
var lineage = tb.GetStrauchFrom(bottom);
// Each step takes only the first lineage child of the current node and stops when none is found.
// The apparent parent is tracked only for a RemaginedTreeBuilder and is null otherwise.
return Seq.Unfold(new LineageNode<DependencyObject, DependencyObject>(tb.RefineRootElement(lineage.Top) as DependencyObject, null),
value =>
{
var foundDepo = tb.GetLineageChildren(value.Current, value.ApparentParent, lineage).FirstOrDefault();
if(foundDepo != null)
{
return new LineageNode<DependencyObject, DependencyObject>(foundDepo as DependencyObject, tb is RemaginedTreeBuilder ? value.Current : null);
}
return null;
}).Select(x => x.Current);
}
}
}
