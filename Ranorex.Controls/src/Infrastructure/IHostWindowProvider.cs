using System;
using System.Windows.Forms;

namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// The window that hosts an editor: its handle, state and size.
    /// </summary>
    public interface IHostWindowProvider : IWin32Window, IDisposable
    {
        event Action<double, double> SizeChanged;

        IWin32Window HostWindow { get; }

        FormWindowState WindowState { get; set; }

        bool Visible { get; }

        double Left { get; }

        double Top { get; }

        double Width { get; }

        double Height { get; }
    }
}
