/*
 * Wraps a DesktopAppInfo as a tile item, computing name and icon once in the constructor. The name
 * is the text after the last backslash with ".exe" removed case-sensitively, so C:\Tools\app.exe
 * shows as app. Any failure while extracting the file's icon falls back to the shared DefaultIcon.
 */
using System.Drawing;
using System.Linq;
using Ranorex.Controls.Components;
using Ranorex.Controls.Models;

namespace Ranorex.Controls.Views.NewRecording.Pages
{
    internal class DesktopAppItem : IItem
    {
        public static Image DefaultIcon;
        private readonly DesktopAppInfo app;
        private readonly string name;
        private readonly Image icon;

        public DesktopAppItem(DesktopAppInfo app)
        {
            this.app = app;
            name = app.Path.Split('\\').Last().Replace(".exe", "");
            try
            {
                var appIcon = Icon.ExtractAssociatedIcon(app.Path);
                icon = appIcon.ToBitmap();
            }
            catch
            {
                icon = DefaultIcon;
            }
        }

        public DesktopAppInfo Application => app;
        public Image Image => icon;
        public string Text => name;
    }
}
