/*
 * Picks an icon for an object, preferring an icon from the overlay services and otherwise falling
 * back to a built-in image chosen by node type.
 */
using System.Drawing;
using Ranorex.Common.Validation;
using Ranorex.Core.Testing;

namespace Ranorex.Controls.Services
{
    internal sealed class ResourceResolver : IResourceResolver
    {
        private readonly IAggregateOverlayService overlays;

        public ResourceResolver(IAggregateOverlayService overlays)
        {
            this.overlays = overlays.CheckNotNull(nameof(overlays));
        }

        public Image? GetIcon(object obj)
        {
            var overlayIcon = this.overlays.GetIcon(obj);
            if (overlayIcon.HasValue)
                return overlayIcon.Value;
            // Test suites, smart folders and test cases get fixed 24-pixel images; any other
            // object, including null, gets null.
            return obj switch
            {
                TestSuite _ => Images.TestSuite_Default24,
                SmartFolderNode node when node != null => Images.TestSuite_SmartFolder24,
                TestCaseNode node => Images.TestSuite_TestCase24,
                _ => null,
            };
        }
    }
}
