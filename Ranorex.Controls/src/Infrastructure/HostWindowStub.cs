using System;
using System.Windows.Forms;

namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// Host of an editor that no window hosts (yet).
    /// </summary>
    public sealed class HostWindowStub : IHostWindowProvider
    {
        public event Action<double, double> SizeChanged { add { } remove { } }

        public IWin32Window HostWindow => this;

        public IntPtr Handle => IntPtr.Zero;

        public FormWindowState WindowState { get; set; }

        public bool Visible => false;

        public double Left => 0;

        public double Top => 0;

        public double Width => 0;

        public double Height => 0;

        public void Dispose()
        {
        }
    }
}
