/*
 * Hosts a remote control, created through the remote service locator, inside a user control and
 * docks it to fill the host.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Controls;

namespace Ranorex.Controls
{
    /// <summary>
    /// A control host containing a remote control.
    /// </summary>
    internal class MobileControlHost : UserControl
    {
        private static IntPtr lastHandle;

        public MobileControlHost()
        {
            InitializeComponent();
        }

        public T Resolve<T>() where T : IRemoteControl
        {
            // Returns default(T) when the service creates nothing. Otherwise the control is added
            // to this host before it is returned, so callers receive it already parented and
            // docked.
            var control = RemoteServiceLocator.Service.CreateControl<T>();
            if (control == null)
            {
                return default(T);
            }
            Add(control);

            return control;
        }

        private static void SetHandle(IRemoteControl control)
        {
            // Reading Handle creates the control's window if it has none yet, and the value goes
            // into a static field shared by all hosts.
            lastHandle = control.Control.Handle;
        }

        private void Add(IRemoteControl control)
        {
            control.Control.Dock = DockStyle.Fill;
            Controls.Add(control.Control);
            SetHandle(control);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MobileControlHost";
            this.ResumeLayout(false);
        }

        private IContainer components;
    }
}
