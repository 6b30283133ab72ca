using System.Drawing;

namespace Ranorex.Integrations.TestRail.Controls
{
    /// <summary>
    /// The TestRail icons of the test suite view, from the controls library's images.
    /// </summary>
    internal static class ControlsImageProvider
    {
        public static Bitmap TestRail_IconTestCase24 => Ranorex.Controls.Images.TestRail_IconTestCase24;

        public static Bitmap TestRail_IconTestSuite24 => Ranorex.Controls.Images.TestRail_IconTestSuite24;

        public static Bitmap TestRail_IconSmartFolder24 => Ranorex.Controls.Images.TestRail_IconSmartFolder24;
    }
}
