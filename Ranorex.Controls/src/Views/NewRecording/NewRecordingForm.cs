/*
 * Hosts one wizard page at a time in contentPanel, under a title bar with record and back buttons.
 * A Controller built in the constructor decides which page is shown. base.OnLoad raises Load
 * first, so NewRecordingForm_Load sets scale and scales hostSize before controller.LoadDefaultPage
 * reaches Host. The OnBack, OnRec and OnExit callbacks start as no-ops and are invoked by button
 * clicks, the Enter key and closing. Closing also attempts to save the model.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Ranorex.Controls.Models;
using Ranorex.Controls.Presenter;

namespace Ranorex.Controls.Views.NewRecording
{
    using Form = System.Windows.Forms.Form;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    internal sealed partial class NewRecordingForm : Form, Components.IControlHost, INavigationControl
    {
        private readonly Controller controller;
        private readonly NewRecordingModel model = new NewRecordingModel(Ranorex.Core.Config.UIConfig.Instance);
        internal readonly DialogState State = new DialogState();
        /// <summary>
        /// Ratio of horizontal DPI to 96, set in NewRecordingForm_Load and 0 until then.
        /// </summary>
        private float scale;
        /// <summary>
        /// Default page size read from the style, multiplied by scale once the form loads.
        /// </summary>
        private Size hostSize;

        public NewRecordingForm(string title, PresenterBase presenter)
        {
            InitializeComponent();

            DoubleBuffered = true;
            Text = title;
            var style = new NewRecordingDialogStyle();
            controller = new Controller(model, presenter, this, State, this, style);

            BackColor = style.Resolve<Color>("BackgroundColor");
            hostSize = style.Resolve<Size>("HostSize");

            contentPanel.BackColor = BackColor;

            FormClosed += NewRecordingForm_FormClosed;
        }

        public Action OnBack { get; set; } = () => { };
        public Action OnRec { get; set; } = () => { };
        public Action OnExit { get; set; } = () => { };

        public bool EnableBack { get; set; }

        public bool EnableRec
        {
            // True only while btnRec is enabled and an OnRec callback is set, so the Enter
            // shortcut is not routed to a null callback.
            get => btnRec.Enabled && OnRec != null;

            set => btnRec.Enabled = value;
        }

        public bool HideNavigation
        {
            get => !btnRec.Visible;

            // Hiding only affects btnRec; showing it also moves keyboard focus to it.
            set
            {
                btnRec.Visible = !value;
                if(!value)
                {
                    btnRec.Focus();
                    btnRec.Select();
                }
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var parameters = base.CreateParams;
                parameters.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
                parameters.Style &= ~0x02000000; // remove WS_CLIPCHILDREN
                return parameters;
            }
        }

        public void Host(string title, Control control, Components.ILayoutStyle style)
        {
            // Calls from other threads are re-sent to the UI thread and handled there.
            if(InvokeRequired)
            {
                Invoke(new Action<string, Control, Components.ILayoutStyle>(Host),
                    new object[] { title, control, style });
                return;
            }

            // The scaled default applies unless the style has a size entry named after the
            // control. For example, an entry of 500x300 at 144 DPI (scale 1.5) gives a 750x450
            // form.
            Width = hostSize.Width;
            Height = hostSize.Height;
            if(style.Exists<Size>(control.Name))
            {
                var controlSize = style.Resolve<Size>(control.Name);
                Width = (int)(controlSize.Width * scale);
                Height = (int)(controlSize.Height * scale);
            }

            style.Apply(btnRec, control.Name);
            recordingTopLabel.Text = title;
            DoubleBuffered = true;
            // Clearing first keeps exactly one page in contentPanel.
            contentPanel.Controls.Clear();
            contentPanel.Controls.Add(control);
            control.Width = contentPanel.Width;
            control.Dock = DockStyle.Fill;
            btnRec.Focus();
            btnRec.Select();
        }

        public void CloseHost(DialogResult result)
        {
            // DialogResult is set before Close so a caller of ShowDialog receives it.
            DialogResult = result;
            OnExit();
            Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            controller.LoadDefaultPage();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys k)
        {
            // Enter starts recording and is consumed only while EnableRec is true; otherwise the
            // key goes on to normal processing.
            if(k == Keys.Return || k == Keys.Enter)
            {
                if(EnableRec)
                {
                    OnRec();
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, k);
        }

        private void NewRecordingForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing by any route, CloseHost included, ends here, so the model save is attempted
            // after OnExit.
            OnExit();
            model.TrySave();
        }

        private void btnRec_MouseClick(object sender, MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Left)
                OnRec();
        }

        private void btnBack_MouseClick(object sender, MouseEventArgs e)
        {
            // Only left clicks count; focus moves to btnRec before OnBack runs.
            if(e.Button == MouseButtons.Left)
            {
                btnRec.Focus();
                btnRec.Select();
                OnBack();
            }
        }

        private void NewRecordingForm_Load(object sender, EventArgs e)
        {
            using(var g = CreateGraphics())
            {
                // A DpiX of 120 gives scale 1.25, turning a 400x300 hostSize into 500x375.
                scale = g.DpiX / 96f;
            }

            hostSize = new Size((int)(hostSize.Width * scale), (int)(hostSize.Height * scale));
        }
    }
}
