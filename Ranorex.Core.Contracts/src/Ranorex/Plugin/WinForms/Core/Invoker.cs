using System;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Runs a call on the thread that owns a control. Exceptions and time-outs come back as the
	/// result value instead of being thrown.
	/// </summary>
	internal sealed class Invoker
	{
		private readonly Control control;

		public Invoker(IntPtr handle, Control control)
		{
			this.control = control;
		}

		/// <summary>
		/// "Lax": on the control's own thread no deadline can be enforced, so the call then runs
		/// directly; elsewhere a call that does not finish within the timeout gives a
		/// <see cref="WindowHangsException"/>.
		/// </summary>
		public object InvokeWithLaxTimeout(Func<Control, object> func, TimeSpan timeout)
		{
			Func<object> call = () =>
			{
				try
				{
					return func(control);
				}
				catch (Exception e)
				{
					return e;
				}
			};

			try
			{
				if (!control.InvokeRequired)
					return call();

				var asyncResult = control.BeginInvoke(call);
				if (!asyncResult.AsyncWaitHandle.WaitOne(timeout))
					return new WindowHangsException();

				return control.EndInvoke(asyncResult);
			}
			catch (Exception e)
			{
				return e;
			}
		}
	}
}
