using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using Form = System.Windows.Forms.Form;
    /// <summary>
    /// A Label, which has a button on his right side.
    /// </summary>
	public partial class LabelExt : Control
	{
        /// <summary>
        /// Creates a new LabelExt object.
        /// </summary>
		public LabelExt()
		{
			InitializeComponent();
			
			label.AutoEllipsis = true;
			label.TextAlign = ContentAlignment.MiddleLeft;
			label.UseCompatibleTextRendering = true;
			label.Padding = new Padding(2,0,2,0);
			
			// The button width of 24 is subtracted from the label width in LeftImg.
			buttonExt.Font = new Font(FontFamily.GenericSansSerif, 8f);
			buttonExt.Width = 24;

			pictureBox.BackgroundImageLayout = ImageLayout.Center;
			pictureBox.Location = new Point(1,1);
			pictureBox.Visible = false;
			pictureBox.Size = new Size(16,16);
			
			label.AutoSize = false;
			label.Height = 24;
			label.Top = 1;
			// This replaces the MiddleLeft alignment set above.
			label.TextAlign = ContentAlignment.TopLeft;
			label.UseMnemonic = false;

			label.MouseHover += label_MouseHover;
		}

		/// <summary>
		/// The Ext button clicked event.
		/// </summary>
		public event System.EventHandler ExtButtonClicked = delegate {};

		/// <summary>
		/// Gets or sets the Ext dialog.
		/// </summary>
		public Form ExtDialog { get; set; }

		/// <summary>
		/// Returns <c>true</c> if Focused or the Ext dialog is focused.
		/// </summary>
		public override bool Focused
		{
			// The control also counts as focused while its button or the ext dialog is active.
			get { return base.Focused || buttonExt.Focused || ((ExtDialog != null) && (ExtDialog == Form.ActiveForm)); }
		}

		/// <summary>
		/// Sets the left side image on the pictureBox.
		/// </summary>
		public Image LeftImg
		{
			get { return pictureBox.BackgroundImage; }
			set {
				if (value != null) {
					pictureBox.Visible = true;
					pictureBox.BackgroundImage = value;

					// The picture box sits at x 1 and is 16 wide, so the label starts right after
					// it at 1 + 16 = 17.
					label.Location = new Point(17, label.Top);
					// The width uses the control's Width at the time of the call. Example: Width
					// 200 gives 200 - 16 - 24 = 160.
					label.Width = Width - pictureBox.Width - buttonExt.Width;
				} else {
					pictureBox.Visible = false;
					label.Location = new Point(0, label.Top);
					label.Width = Width - buttonExt.Width;
				}
			}
		}

		/// <summary>
		/// The appropriate label.
		/// </summary>
		public Label Label
		{
			get { return label; }
		}

		void label_MouseHover(object sender, System.EventArgs e)
		{
			if (!string.IsNullOrEmpty(label.Text))
			{
				using (var graphics = ((System.Windows.Forms.Control)label).CreateGraphics())
				{
					// The full text shows as a tooltip only when it is wider than the label.
					// Otherwise the tooltip is removed. Empty text leaves the tooltip as it is.
					if (graphics.MeasureString(label.Text, label.Font).Width > label.ClientSize.Width)
					{
						toolTip.SetToolTip(label, label.Text);
					}
					else
					{
						toolTip.RemoveAll();
					}
				}
			}
		}

		void buttonExt_Click(object sender, System.EventArgs e)
		{
			ExtButtonClicked(this, System.EventArgs.Empty);
		}
	}
}
