namespace Ranorex.Controls
{
	/// <summary>
	/// The test case property dialog is opening event argument.
	/// </summary>
	public class TestCaseDialogOpeningEventArgs : System.EventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="TestCaseDialogOpeningEventArgs"/>.
		/// </summary>
		/// <param name="dialog">the test case dialog.</param>
		public TestCaseDialogOpeningEventArgs( TestCasePropertyDialog dialog)
        {
                Dialog = dialog;
		}

		/// <summary>
		/// Gets the dialog.
		/// </summary>
        /// <value>the dialog.</value>
		public TestCasePropertyDialog Dialog
		{
			get; 
			private set;
		}
	}
}
