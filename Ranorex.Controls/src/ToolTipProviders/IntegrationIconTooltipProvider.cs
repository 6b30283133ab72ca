/*
 * Gives the tooltip for a tree node: the node is converted to a test suite entry and the overlay
 * service, resolved from the locator, is asked for a navigation link. The link's description is
 * returned, or an empty string if there is no link.
 */
using System;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Contracts.Integrations;
using Ranorex.Controls.Services;
using Ranorex.Libs;
using Ranorex.Common.Types;
using Ranorex.Libs.LightInject;
using static Ranorex.Libs.Services;

namespace Ranorex.Controls.ToolTipProviders;

public class IntegrationIconTooltipProvider : IToolTipProvider
{
    public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
    {
        var navLink = Locator.GetInstance<IAggregateOverlayService>().GetNavLink(TestSuiteUtil.ToTestSuiteEntry(node));
        return navLink.HasValue ? navLink.Value.Description : String.Empty;
    }
}
