using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Collections.Concurrent;

namespace Ranorex
{
    internal delegate void ImeEventHandler(object sender, ImeEventArgs e);
}
