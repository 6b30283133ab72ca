using System;
using System.Reflection;
using System.Windows.Forms;

using Ranorex;

namespace Ranorex.Controls
{
	/// <summary>
	/// Represents an assistant for editing <see cref="System.Windows.Forms.Keys"/> values.
	/// </summary>
	public partial class KeyStrokeAssistant : System.Windows.Forms.UserControl, IOwnableDropDown
	{
		/// <summary>
		/// Creates a new KeyStrokeAssistant
		/// </summary>
		public KeyStrokeAssistant()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new KeyStrokeAssistant with given arguments.
		/// </summary>
		/// <param name="edSvc">The editor service.</param>
		public KeyStrokeAssistant(System.Windows.Forms.Design.IWindowsFormsEditorService edSvc) : this()
		{
			this.edSvc = edSvc;
		}

		/// <summary>
		/// OK button clicked event.
		/// </summary>
		public event System.EventHandler OkClicked = delegate { };
		
		/// <summary>
		/// Cancel button clicked event.
		/// </summary>
		public event System.EventHandler CloseClicked = delegate { };

		/// <summary>
		/// Gets or sets the owner control.
		/// </summary>
		/// <value>
		/// The owner control.
		/// </value>
		public Control OwnerControl { get; set; }

		/// <summary>
		/// Gets or sets the current value.
		/// </summary>
		/// <value>
		/// The current value.
		/// </value>
		public string CurrentValue
		{
			// The text form of the key comes from Keyboard.ToString. UpdateText shows this same
			// text.
			get { return Keyboard.ToString(currentKey); }
			set
			{
                try
                {
					// A string that Keyboard.ToKey cannot convert is ignored and leaves the
					// current key unchanged.
					CurrentKey = Keyboard.ToKey(value);
                }
				catch (Exception) {}
            }
        }

        /// <summary>
        /// Gets or sets the current key.
        /// </summary>
        /// <value>
        /// The current key.
        /// </value>
        public Keys CurrentKey
		{
			get { return currentKey; }
			set
			{
				currentKey = givenKey = value;
				UpdateText();
			}
		}

		/// <summary>
		/// Tear down any event handlers
		/// </summary>
		public void OnClosing ()
		{
			Keyboard.KeyDown -= Keyboard_KeyDown;
		}

		/// <summary>
		/// Tears down the keyboard handler when the window handle goes away.
		/// </summary>
		protected override void OnHandleDestroyed (EventArgs e)
		{
			OnClosing ();
			base.OnHandleDestroyed(e);
		}

		void textBoxKey_KeyDown (
			object sender,
			System.Windows.Forms.KeyEventArgs e
		)
		{
			// Suppressing the key press keeps typed characters out of the text box. Its text is
			// set only by UpdateText.
			e.SuppressKeyPress = true;
		}

		void textBoxKey_Enter (
			object sender,
			EventArgs e
		)
		{
			// Removing the handler before adding it keeps a single subscription when Enter fires
			// more than once.
			Keyboard.KeyDown -= Keyboard_KeyDown;
			Keyboard.KeyDown += Keyboard_KeyDown;
		}

		void textBoxKey_Leave (
			object sender,
			EventArgs e
		)
		{
			Keyboard.KeyDown -= Keyboard_KeyDown;
		}

		void Keyboard_KeyDown (
			object sender,
			Ranorex.KeyEventArgs e
		)
		{
			// Only the key code and the Shift, Control and Alt bits are kept, and any other
			// modifier bits are dropped. Every key down replaces the previous stroke.
			currentKey = e.KeyData & (Keys.KeyCode | Keys.Shift | Keys.Control | Keys.Alt);
			// Invoke runs the text update on the control's thread.
			Invoke(new System.Windows.Forms.MethodInvoker(UpdateText));
		}

		void UpdateText()
		{
			textBoxKey.Text = CurrentValue;
		}

		void buttonOk_Click (
			object sender,
			EventArgs e
		)
		{
			// The captured key is already in currentKey, so closing the drop-down is all OK has to
			// do before the editor reads it.
			if (edSvc != null)
				edSvc.CloseDropDown();
			OkClicked(this, EventArgs.Empty);
		}

		void buttonClose_Click (
			object sender,
			EventArgs e
		)
		{
			CurrentKey = givenKey;
			if (edSvc != null)
				edSvc.CloseDropDown();
			CloseClicked(this, EventArgs.Empty);
		}

		private readonly System.Windows.Forms.Design.IWindowsFormsEditorService edSvc;
		Keys currentKey;
		Keys givenKey;
	}
}
