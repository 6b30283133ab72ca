using System;
using System.Runtime.Serialization;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Exception thrown from Control Proxies when a a call to a control or a DataSet does not complete within a timeout
	/// </summary>
	[Serializable]
	public class CannotEnforceDeadlineException : InvalidOperationException
	{
		/// <summary>
		/// Exception Ctor
		/// </summary>
		public CannotEnforceDeadlineException()
			: base("Cannot enforce a deadline for execution of UI operation.  The Invoke() call must be made from a non-UI thread.")
		{
		}

		/// <summary>
		/// Serializable Ctor
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		protected CannotEnforceDeadlineException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception thrown from Control Proxies when a a call to a control or a DataSet hangs
	/// </summary>
	[Serializable]
	public class WindowHangsException : Exception
	{
		/// <summary>
		/// Exception Ctor
		/// </summary>
		public WindowHangsException()
			: base("The requested Window or Control has been unresponsive to requests.  Call aborted.")
		{
		}

		/// <summary>
		/// Serializable Ctor
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		protected WindowHangsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Thrown when a remote operation on a WinForms control failed.
	/// </summary>
	[Serializable]
	public class WinFormsException : Exception
	{
		public WinFormsException(string message)
			: base(message)
		{
		}

		protected WinFormsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
