/*
 * Lets a user build a key sequence string by typing into the text box or, while record mode is
 * checked, by capturing the static Keyboard events. Those events are subscribed only while the
 * text box has focus. In record mode each event is appended to a list as a press or a release, and
 * the whole list is rendered by the keystroke handler into the text after recordStartOffset. OK
 * copies the text into the current sequence and raises OkClicked. Close, or Escape outside record
 * mode, raises CloseClicked without copying. Both close the editor service drop-down when one was
 * given.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Utils;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
	/// <summary>
	/// Represents an assistant for editing key sequences.
	/// </summary>
	public partial class KeySequenceAssistant : UserControl, IOwnableDropDown
	{
		/// <summary>
		/// Creates a new KeySequenceAssistant.
		/// </summary>
		public KeySequenceAssistant()
		{
			InitializeComponent();
			checkBoxOptimization.Checked = Configuration.Current.Recorder.UseKeystrokeOptimization;
			checkBoxOptimization.Enabled = checkBoxRecordMode.Checked;
			// The handler starts from the saved recorder setting, so it matches the initial state
			// of the optimization check box.
			keystrokeHandler = KeystrokeHandlerFactory.Create(Configuration.Current.Recorder.UseKeystrokeOptimization);
			
			WinFormsThemeManager.SetupScrolly(textBoxResult, out scrolly);
			WinFormsThemeManager.Apply(this, true);
		}

		/// <summary>
		/// Creates a new KeySequenceAssistant with given arguments.
		/// </summary>
		/// <param name="edSvc">The editor service.</param>
		/// <param name="currentSequence">The current sequence.</param>
		public KeySequenceAssistant(
			System.Windows.Forms.Design.IWindowsFormsEditorService edSvc,
			string currentSequence
		)
			: this()
		{
			this.edSvc = edSvc;
			this.currentSequence = currentSequence;
			// Assigning through the property also clears the recorded keys and sets the record
			// offset, so recording appends after the given sequence.
			textBoxResult.Text = CurrentSequence;
		}

		/// <summary>
		/// OK button clicked event.
		/// </summary>
		public event EventHandler OkClicked = delegate { };

		/// <summary>
		/// Cancel button clicked event.
		/// </summary>
		public event EventHandler CloseClicked = delegate { };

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
		public string CurrentValue {
			get { return CurrentSequence; }
			set { CurrentSequence = value; }
		}

		/// <summary>
		/// Gets or sets the current sequence.
		/// </summary>
		/// <value>
		/// The current sequence.
		/// </value>
		public string CurrentSequence {
			get { return currentSequence; }
			set {
				currentSequence = value;
				textBoxResult.Text = value;
				keys.Clear();
				// Example: with "abc" shown the offset is 3, and each later update keeps "abc" and
				// replaces whatever follows it.
				recordStartOffset = textBoxResult.Text.Length;
			}
		}

		/// <summary>
		/// Tear down any event handlers
		/// </summary>
		public void OnClosing ()
		{
			UnregisterKeyEvents ();
		}

		/// <summary>
		/// Tears down the keyboard handlers when the window handle goes away.
		/// </summary>
		protected override void OnHandleDestroyed (EventArgs e)
		{
			UnregisterKeyEvents ();
			base.OnHandleDestroyed(e);
		}

		void Keyboard_KeyDown (
			object sender,
			Ranorex.KeyEventArgs e
		)
		{
			if (checkBoxRecordMode.Checked) {
				// true marks a press; Keyboard_KeyUp adds the same event shape with false for a
				// release.
				keys.Add(new KeyValuePair<Ranorex.KeyEventArgs, bool>(e, true));
				// Invoke runs the update on the control's thread and returns only after it has
				// finished.
				Invoke(new MethodInvoker(UpdateFromKeyList));
			}
			else {
				if (e.KeyData == Keys.Escape) {
					Invoke(new MethodInvoker(OnCloseClicked));
				}
			}
		}

		void Keyboard_KeyUp (
			object sender,
			Ranorex.KeyEventArgs e
		)
		{
			if (checkBoxRecordMode.Checked) {
				keys.Add(new KeyValuePair<Ranorex.KeyEventArgs, bool>(e, false));
				Invoke(new MethodInvoker(UpdateFromKeyList));
			}
		}

		void buttonClear_Click(object sender, System.EventArgs e)
		{
			keys.Clear();
			textBoxResult.Text = "";
			currentSequence = "";
			recordStartOffset = 0;
			textBoxResult.Focus();
		}

		void UpdateFromKeyList()
		{
			// The full press and release history is re-rendered on every event, not appended one
			// event at a time.
			string recordedSequence = keystrokeHandler.GetSequenceFromKeyEvents(keys, 10);
			// Any manual edits past the offset are overwritten by the next recorded event.
			textBoxResult.Text = textBoxResult.Text.Substring(0, recordStartOffset) + recordedSequence;
			textBoxResult.SelectionStart = textBoxResult.Text.Length;
			textBoxResult.SelectionLength = 0;
		}

		void textBoxResult_Enter (
			object sender,
			EventArgs e
		)
		{
			RegisterKeyEvents ();
		}

		void textBoxResult_Leave (
			object sender,
			EventArgs e
		)
		{
			UnregisterKeyEvents ();
		}


		void RegisterKeyEvents ()
		{
			// Removing the handlers before adding them keeps a single subscription when Enter
			// fires more than once.
			Keyboard.KeyDown -= Keyboard_KeyDown;
			Keyboard.KeyUp -= Keyboard_KeyUp;
			Keyboard.KeyDown += Keyboard_KeyDown;
			Keyboard.KeyUp += Keyboard_KeyUp;
		}

		void UnregisterKeyEvents ()
		{
			Keyboard.KeyDown -= Keyboard_KeyDown;
			Keyboard.KeyUp -= Keyboard_KeyUp;
		}

		void textBoxResult_KeyUpOrDown (
			object sender,
			System.Windows.Forms.KeyEventArgs e
		)
		{
			if (checkBoxRecordMode.Checked) {
				// Stops typed characters from entering the text beside the recorded sequence.
				e.SuppressKeyPress = true;
			}
		}

		void buttonOk_Click(object sender, EventArgs e)
		{
			if (edSvc != null)
				edSvc.CloseDropDown();
			// Only OK copies the text. The Close path leaves currentSequence unchanged, and that
			// value is what KeySequenceEditor returns.
			currentSequence = textBoxResult.Text;
			OkClicked(this, EventArgs.Empty);
		}

		void buttonClose_Click(object sender, EventArgs e)
		{
			OnCloseClicked();
		}

		void OnCloseClicked()
		{
			if (edSvc != null)
				edSvc.CloseDropDown();
			CloseClicked(this, EventArgs.Empty);
		}

		void checkBoxRecordMode_CheckedChanged (
			object sender,
			EventArgs e
		)
		{
			if (checkBoxRecordMode.Checked)
			{
				// The current end of the text becomes the point after which recorded keys are
				// written.
				recordStartOffset = textBoxResult.Text.Length;
				textBoxResult.Focus();
				checkBoxOptimization.Enabled = true;
			}
			else
			{
				// Clearing the list means the next recording starts from no events.
				keys.Clear();
				textBoxResult.Focus();
				checkBoxOptimization.Enabled = false;
			}
		}

		void checkBoxOptimization_CheckedChanged(object sender, EventArgs e)
		{
			// The recorded keys are kept, and the new handler renders them on the next event.
			keystrokeHandler = KeystrokeHandlerFactory.Create(checkBoxOptimization.Checked);
			textBoxResult.Focus();
		}

		readonly List<KeyValuePair<Ranorex.KeyEventArgs, bool>> keys = new List<KeyValuePair<Ranorex.KeyEventArgs, bool>>();
		string currentSequence = "";
		readonly System.Windows.Forms.Design.IWindowsFormsEditorService edSvc;
		IKeystrokeHandler keystrokeHandler;
		private readonly Ranorex.Controls.WinFormsTheme.IScrolly scrolly;
		/// <summary>
		/// Length of the typed text that comes before the recorded part; UpdateFromKeyList keeps
		/// this prefix as it is.
		/// </summary>
		int recordStartOffset;
	}
}
