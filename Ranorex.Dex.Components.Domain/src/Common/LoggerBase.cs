using System;
using System.Runtime.CompilerServices;
using Ranorex.Common.Util;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure;

namespace Ranorex.Dex.Components.Domain.Common
{
	/// <summary> Base class for adding cross-cutting logging concerns to a class and executes the given actions. </summary>
	/// <typeparam name="Inner"> Inner class that implements the logic that will be wrapped by logging. </typeparam>
	class LoggerBase<Inner> : Wrapper<Inner> where Inner : class
	{
		public LoggerBase(Inner inner) : base(inner)
		{ }

		/// <summary>
		/// The context reports method entry and, when it is disposed, method exit with the elapsed
		/// time to the profiling log.
		/// </summary>
		protected static StopwatchContext NewCtx([CallerMemberName] string method = "", string details = "")
		{
			var ctx = new StopwatchContext(t => RanorexLog.Profiling.MethodExit(method, details, t));
			// add profiling duration to exit profile report

			ctx.MessageTimeMs(t => {
				RanorexLog.Profiling.MethodEnter(method, details); // adding method to profiling report
			});

			return ctx;
		}

		/// <summary>
		/// Returns a delegate that wraps every call of inner in a profiling context named by
		/// method.
		/// </summary>
		protected static Action<T> Wrap<T>(string method, Action<T> inner)
		{
			return o => {
				using (NewCtx(method)) {
					inner(o);
				}
			};
		}

		protected static Action<T, V> Wrap<T, V>(string method, Action<T, V> inner)
		{
			return (lhs, rhs) => {
				using (NewCtx(method)) {
					inner(lhs, rhs);
				}
			};
		}

		/// <summary>
		/// Builds profiling names for properties, for example "Name" becomes "get Name" and "set
		/// Name".
		/// </summary>
		protected static string Getter([CallerMemberName] string v = "")
		{
			return $"get {v}";
		}

		protected static string Setter([CallerMemberName] string v = "")
		{
			return $"set {v}";
		}
	}
}
