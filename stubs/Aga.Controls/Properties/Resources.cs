// Stands in for the TreeViewAdv library (not served): the images the tree draws with, read through a
// ResourceManager that callers may wrap (they replace resourceMan with a caching manager).
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Aga.Controls.Properties
{
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Aga.Controls.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap plus
        {
            get { return (Bitmap)ResourceManager.GetObject("plus", Culture); }
        }

        internal static Bitmap minus
        {
            get { return (Bitmap)ResourceManager.GetObject("minus", Culture); }
        }
    }
}
