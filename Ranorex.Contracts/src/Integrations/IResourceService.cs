/*
 * Supplies a test suite image for a resource kind and metadata, plus an integration tooltip.
 */
using System.Drawing;

namespace Ranorex.Contracts.Integrations
{
    internal interface IResourceService
    {
        Image GetTestSuiteImage(ImageResource imageResource, string metadata);
        string GetIntegrationIconTooltip();
    }
}
