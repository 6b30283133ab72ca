/*
 * Reports one fixed device screen rectangle as the virtual screen and as the working area for any
 * rectangle asked about; Unknown uses an all-zero rectangle.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    using System.Drawing;
    using Ranorex.Core;

    internal sealed class DeviceScreen : IScreen
    {
        public static readonly IScreen Unknown = new DeviceScreen(default(Rectangle));

        private readonly Rectangle screen;

        public DeviceScreen(Rectangle rect)
        {
            this.screen = rect;
        }

        public Rectangle VirtualScreen => this.screen;

        public Rectangle WorkingAreaFromRectangle(Rectangle rect) => this.screen;
    }
}
