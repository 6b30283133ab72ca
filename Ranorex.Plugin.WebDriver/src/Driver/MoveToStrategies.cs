/*
 * Moves the pointer onto a page element identified by its rxid by trying registered strategies in
 * order until one reports success. The single strategy registered in the constructor fires a
 * simulated move through the scriptable and always succeeds.
 */
using OpenQA.Selenium.Interactions;
using Ranorex.Common.Extensions;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Ranorex.Plugin.Driver
{
	internal sealed class MoveToStrategies
	{
		private static readonly HashSet<long> doesNotSupportNativeMoveTo = new HashSet<long>();

		public static readonly MoveToStrategies Instance = new MoveToStrategies();

		private List<Func<IScriptable, string, bool>> strategies = new List<Func<IScriptable, string, bool>>();

		private MoveToStrategies()
		{
			strategies.Add(RaiseEventMoveToStrategie);
		}

		public void Apply(IScriptable scriptable, string rxId) => strategies.Any(s => s(scriptable, rxId));

		private bool RaiseEventMoveToStrategie(IScriptable s, string rxId)
		{
			s.SimulateMoveTo(rxId);
			return true;
		}

		/// <summary>
		/// Tries a Selenium Actions move; any exception records the driver's hash code in the
		/// static set, so later calls return false at once.
		/// </summary>
		private bool NativeMoveToStrategie(IScriptable s, string rxId)
		{
			if (!SupportsNativeMoveTo(s))
				return false;
			var driver = s as IRemoteWebDriver;
			var element = driver.FindElementByRxId(rxId);
			try
			{
				driver.ExecuteNativeAction(a =>
				{
					a.MoveToElement(element).Perform();
				});
				return true;
			}
			catch (Exception)
			{
				MarkAsUnsupported(s);
				return false;
			}
		}

		private bool SupportsNativeMoveTo(IScriptable s) => !doesNotSupportNativeMoveTo.Contains(s.GetHashCode());

		private void MarkAsUnsupported(IScriptable s) => doesNotSupportNativeMoveTo.Add(s.GetHashCode());
	}
}
