namespace Ranorex
{
	/// <summary>
	/// A method that runs inside the application, on the thread of the control it is invoked at.
	/// </summary>
	/// <param name="control">The control the delegate is invoked at.</param>
	/// <param name="inputData">The (serializable) input data passed by the caller.</param>
	/// <returns>The (serializable) result handed back to the caller.</returns>
	public delegate object RemotelyInvokedDelegate(System.Windows.Forms.Control control, object inputData);
}
