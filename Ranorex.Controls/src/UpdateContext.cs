using System;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using Form = System.Windows.Forms.Form;

    /// <summary>
    /// The wait state of a dialog while data loads in the background: <see cref="Enter"/> shows the message in the
    /// dialog's title and the wait cursor (and disables the dialog if asked), <see cref="Exit"/> (or disposing the
    /// returned object) ends it.
    /// </summary>
    internal sealed class UpdateContext
    {
        private readonly Form owner;
        private string ownerText;
        private bool ownerWasEnabled;

        public UpdateContext(Form owner)
        {
            this.owner = owner;
        }

        public bool InUpdate { get; private set; }

        public IDisposable Enter(string message, bool keepContentEnabled, bool showWaitCursor)
        {
            if (!InUpdate)
            {
                InUpdate = true;
                ownerText = owner.Text;
                ownerWasEnabled = owner.Enabled;
                owner.Text = ownerText + " - " + message;
                owner.UseWaitCursor = showWaitCursor;
                if (!keepContentEnabled)
                    owner.Enabled = false;
            }
            return new ExitOnDispose(this);
        }

        public void Exit()
        {
            if (!InUpdate || owner.IsDisposed)
                return;
            InUpdate = false;
            owner.Text = ownerText;
            owner.UseWaitCursor = false;
            owner.Enabled = ownerWasEnabled;
        }

        private sealed class ExitOnDispose : IDisposable
        {
            private readonly UpdateContext context;

            public ExitOnDispose(UpdateContext context)
            {
                this.context = context;
            }

            public void Dispose()
            {
                context.Exit();
            }
        }
    }
}
