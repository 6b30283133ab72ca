namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Remoting error details.
	/// </summary>
	public struct WinFormsError
	{
		public WinFormsErrorCase Error { get; set; }

		public string Message { get; set; }

		/// <summary>
		/// Thrown by callers when the remote call itself failed and no error value came back.
		/// </summary>
		public static WinFormsException Unknown => new WinFormsException("Remote operation on WinForms control failed. Unknown error.");

		/// <summary>
		/// Maps the error to an equivalent WinFormsException and throws it.
		/// </summary>
		public void Check()
		{
			switch (Error)
			{
				case WinFormsErrorCase.InvalidHandle:
					throw new WinFormsException("WinForms control handle is invalid. " + Message);

				case WinFormsErrorCase.UnknownProperty:
					throw new WinFormsException("Control does not have the requested Property. " + Message);

				case WinFormsErrorCase.UnknownMethod:
					throw new WinFormsException("Control does not have the requested Method. " + Message);

				case WinFormsErrorCase.InvokeException:
					throw new WinFormsException("Exception during invocation on the control. " + Message);

				default:
					throw Unknown;
			}
		}

		public override string ToString() => string.Format("Error {{ {0}. {1} }}", Error, Message);
	}
}
