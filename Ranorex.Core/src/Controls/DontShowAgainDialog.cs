namespace Ranorex.Controls
{
	using System.ComponentModel;
	using System.Windows.Forms;

	public partial class DontShowAgainDialog : Form
	{
		private DontShowAgainViewModel vm;
		public DontShowAgainDialog()
		{
			// The view model gets a callback instead of a value, so an Identifier set after
			// construction, as the other constructor does, is still used.
			this.vm = new DontShowAgainViewModel(this.GetIdentifier);
			this.InitializeComponent();
		}

		public DontShowAgainDialog(string identifier)
			: this()
		{
			this.Identifier = identifier;
		}

		/// <summary>
		/// An identifier for this dialog used to decide whether the dialog should is shown or ignored.
		/// If no identifier is set, the type name of the dialog is used.
		/// </summary>
		
		[Description("An identifier for this dialog used to decide whether the dialog should is shown or ignored. If no identifier is set, the type name of the dialog is used.")]
		public string Identifier { get; set; }

		/// <summary>
		/// Determines whether this dialog is currently ignored.
		/// </summary>
		/// <returns><c>true</c> if this dialog is set to be ignored; otherwise, <c>false</c>.</returns>
		public bool IsIgnored()
		{
			return vm.DoNotShowAgain;
		}

		/// <summary>
		/// Shows this dialog using the specified owner, but only if it's not currently ignored.
		/// </summary>
		/// <param name="owner">Owner window.</param>
		public void ShowUnlessIgnored(IWin32Window owner)
		{
			if (!IsIgnored()) {
				this.Show(owner);
			}
		}

		/// <summary>
		/// Shows this dialog using the specified owner. The dialog will no longer appear, even if "do not show gain" was not checked.
		/// </summary>
		/// <param name="owner">Owner window.</param>
		public void ShowOnce(IWin32Window owner)
		{
			// The box is checked and hidden, so closing records "don't show again" and the dialog
			// appears at most once.
			dontShowAgainCheckBox.Checked = true;
			dontShowAgainCheckBox.Visible = false;
			ShowUnlessIgnored(owner);
		}

		/// <summary>
		/// Shows the dialog, but only if it's not currently ignored.
		/// </summary>
		/// <param name="owner">Owner window.</param>
		public DialogResult ShowDialogUnlessIgnored(IWin32Window owner)
		{
			if (!IsIgnored()) {
				return this.ShowDialog(owner);
			}

			// An ignored dialog returns None without being shown.
			return DialogResult.None;
		}

		/// <summary>
		/// Shows this dialog using the specified owner. The dialog will no longer appear, even if "do not show gain" was not checked.
		/// </summary>
		/// <param name="owner">Owner window.</param>
		/// <returns>Dialog result</returns>
		public DialogResult ShowDialogOnce(IWin32Window owner)
		{
			dontShowAgainCheckBox.Checked = true;
			dontShowAgainCheckBox.Visible = false;
			return ShowDialogUnlessIgnored(owner);
		}

		protected string GetIdentifier()
		{
			// Without an Identifier, the full type name is the key, so each derived dialog type is
			// tracked separately.
			return this.Identifier ?? this.GetType().FullName;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The checkbox state is stored on every close, whatever the dialog result.
			vm.ApplyDoNotShowAgainState(dontShowAgainCheckBox.Checked);
			base.OnFormClosed(e);
		}
	}

}
