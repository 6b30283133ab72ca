using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex.Controls
{
    using Form = System.Windows.Forms.Form;
    /// <summary>
    /// The small window next to the mouse that shows the attributes of the element under the
    /// tracker. One instance, shown without taking the focus.
    /// </summary>
    internal class ElementSummaryForm : Form
    {
        static ElementSummaryForm instance;
        readonly ElementOverview overview = new ElementOverview();
        Element element;

        public static ElementSummaryForm Instance => instance ?? (instance = new ElementSummaryForm());

        ElementSummaryForm()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Size = new Size(320, 240);
            overview.Dock = DockStyle.Fill;
            Controls.Add(overview);
        }

        protected override bool ShowWithoutActivation => true;

        public Element Element
        {
            get { return element; }
            set
            {
                element = value;
                Text = value?.ToString();
                overview.UpdateElementData(value);
            }
        }
    }
}
