/*
 * Combines a VarComboBox with an extension button. Clicking the button raises BeforeDropDown and
 * then shows the DropDown control in a popup below this control. While no variable is selected,
 * text typed into the combo box is copied to the drop-down's CurrentValue. When the popup closes
 * for any reason other than the keyboard, it calls the drop-down's OnClosing, so the DropDown
 * control must implement IOwnableDropDown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core.Data;
using Ranorex.Core.WinApi;

namespace Ranorex.Controls
{
	using Button = System.Windows.Forms.Button;
	/// <summary>A control which provides a combo box and an extension button.</summary>
	public partial class ComboBoxExt : Control
	{
		Control dropDown;
		readonly VariableStore varStore;
		ToolStripDropDown tsDropDown;

		/// <summary>Initializes a new instance of the <see cref="ComboBoxExt"/> class.</summary>
		/// <param name="varStore">The variable store with variables for combobox.</param>
		/// <param name="displayMember">Member which will be displayed.</param>
		public ComboBoxExt(VariableStore varStore, string displayMember = null) {
			// This must be set before InitializeComponent, which passes varStore to the
			// VarComboBox constructor.
			this.varStore = varStore;
			InitializeComponent();
			if (!string.IsNullOrEmpty(displayMember)) {
				this.comboBox.DisplayMember = displayMember;
			}

			CreateControl();
			this.comboBox.TextChanged += comboBox1_TextChanged;
			this.Disposed += ComboBoxExt_Disposed;
			this.buttonExt.Font = new Font(FontFamily.GenericSansSerif, 8);
			this.buttonExt.TextChanged += buttonExt_TextChanged;
			Win32.SetComboboxHeight(this.comboBox.Handle, 14);
			// Lets code that only holds the combo box reach this wrapper.
			this.comboBox.Tag = this;
			this.comboBox.MinDropDownWidth = this.Width;
		}

		/// <summary>
		/// Fires before dropdown control is showed.
		/// </summary>
		public event EventHandler BeforeDropDown;

		///<inheritdoc/>
		public override bool Focused {
			get {
				// Focus in the hosted drop-down, the combo box or the button counts as focus of
				// the whole control.
				if (base.Focused || (dropDown != null && dropDown.Focused) || this.comboBox.Focused || this.buttonExt.Focused)
					return true;
				return false;
			}
		}

		/// <summary>The dropdown control that replaces the default dropdown.</summary>
		public Control DropDown {
			get { return dropDown; }
			set { dropDown = value; }
		}

		/// <summary>The newly created extension button.</summary>
		public Button ExtensionButton { get { return this.buttonExt; } }

		/// <summary>The original combo box.</summary>
		public VarComboBox ComboBox { get { return this.comboBox; } }

		/// <summary>
		/// Closes the dropdown control.
		/// </summary>
		public void CloseDropDown() {
			// tsDropDown exists only after the extension button has opened the popup at least
			// once.
			tsDropDown.Close();
		}

		///<inheritdoc/>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			this.comboBox.MinDropDownWidth = this.Width;
			// Keeps the control from being sized smaller than its combo box.
			this.MinimumSize = this.comboBox.Size;
		}

		///<inheritdoc/>
		protected override void OnGotFocus(EventArgs e) {
			this.comboBox.Focus();
		}

		///<inheritdoc/>
		protected override void OnBackColorChanged(EventArgs e) {
			base.OnBackColorChanged(e);
			this.ComboBox.BackColor = this.BackColor;
		}

		void buttonExt_TextChanged(object sender, EventArgs e) {
			using (Graphics gr = CreateGraphics()) {
				Font font = buttonExt.Font;
				// Widens the button to the left by however much its text is wider than "...". For
				// example, a 40 px text against 12 px gives 28, so the button moves 28 left and
				// grows by 28 while the combo box narrows by 28. A narrower text changes nothing.
				int sz = gr.MeasureString(buttonExt.Text, font).ToSize().Width -
						 gr.MeasureString("...", font).ToSize().Width;
				if (sz > 0) {
					buttonExt.Left -= sz;
					buttonExt.Width += sz;
					comboBox.Width -= sz;
				}
			}
		}

		void comboBox1_TextChanged(object sender, EventArgs e) {
			var dd = dropDown as IOwnableDropDown;
			if (dd != null && 
				comboBox.GetSelectedVariableName() == null) {
				dd.CurrentValue = comboBox.Text;
			}
		}

		void ComboBoxExt_Disposed(object sender, EventArgs e) {
			if (tsDropDown != null)
				tsDropDown.Close();
		}

		void buttonExt_Click(object sender, EventArgs e) {
			if (BeforeDropDown != null) {
				BeforeDropDown(sender, EventArgs.Empty);
			}
			if (dropDown != null) {
				tsDropDown = new ToolStripDropDown();
				var host = new ToolStripControlHost(dropDown);
				tsDropDown.Items.Add(host);
				WinFormsThemeManager.Apply(tsDropDown);
				WinFormsThemeManager.Apply(host.Control);
				tsDropDown.Show(this, new Point(0, this.Height));
				// Keyboard closes are cancelled so keys reach the hosted control; any other close
				// notifies the drop-down.
				tsDropDown.Closing += (obj, args) => {
					if (args.CloseReason == ToolStripDropDownCloseReason.Keyboard) {
					   args.Cancel = true;
					   return;
					}
					((IOwnableDropDown)dropDown).OnClosing();
				};
				// Processes pending messages so the popup is on screen before focus moves into it.
				Application.DoEvents();
				dropDown.Focus();
			}
		}
	}
}
