/*
 * Supplies the TestRail icons and tooltip shown for integrated items in the host UI.
 */
using System.Drawing;

using Ranorex.Contracts.Integrations;
using Ranorex.Integrations.TestRail.Controls;
using Ranorex.Integrations.TestRail.Controls.Resources;
using TestSuiteResources = Ranorex.Integrations.TestRail.Controls.Resources.TestSuiteResources;

namespace Ranorex.Integrations.TestRail.Service
{
    internal class ResourceResolvingService : IResourceService
    {
        public Image GetTestSuiteImage(ImageResource imageResource, string metadata)
        {
            // Icons are returned only for items carrying non-empty metadata; null or empty
            // metadata, or any resource other than the three listed, gives null.
            if (!string.IsNullOrEmpty(metadata))
            {
                switch (imageResource)
                {
                    case ImageResource.TestCase:
                        return ControlsImageProvider.TestRail_IconTestCase24;
                    case ImageResource.TestSuite:
                        return ControlsImageProvider.TestRail_IconTestSuite24;
                    case ImageResource.SmartFolder:
                        return ControlsImageProvider.TestRail_IconSmartFolder24;
                }
            }
            return null;
        }

        public string GetIntegrationIconTooltip()
        {
            return TestSuiteResources.IntegrationIconToolTip;
        }
    }
}
