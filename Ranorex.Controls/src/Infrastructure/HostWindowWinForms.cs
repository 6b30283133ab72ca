using System;
using System.Windows.Forms;

namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// A Windows Forms form that hosts an editor.
    /// </summary>
    public sealed class HostWindowWinForms : IHostWindowProvider
    {
        System.Windows.Forms.Form form;

        public HostWindowWinForms(System.Windows.Forms.Form form)
        {
            this.form = form;
            this.form.SizeChanged += Form_SizeChanged;
        }

        public event Action<double, double> SizeChanged = (width, height) => { };

        public IWin32Window HostWindow => form;

        public IntPtr Handle => form.Handle;

        public FormWindowState WindowState
        {
            get => form.WindowState;
            set => form.WindowState = value;
        }

        public bool Visible => form.Visible;

        public double Left => form.Left;

        public double Top => form.Top;

        public double Width => form.Width;

        public double Height => form.Height;

        public void Dispose()
        {
            if (form != null)
            {
                form.SizeChanged -= Form_SizeChanged;
                form = null;
            }
        }

        void Form_SizeChanged(object sender, EventArgs e)
        {
            SizeChanged(form.Width, form.Height);
        }
    }
}
