/*
 * Adds TryExecute helpers that run a delegate against a driver or scriptable, log any exception
 * with the calling method's name, and return a default value instead of rethrowing.
 */
using NLog;
using System;
using System.Diagnostics;
using System.Reflection;

namespace Ranorex.Plugin.Driver
{
	internal static class RemoteWebDriverExtensions
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public static void TryExecute(this IRemoteWebDriver driver, Action<IRemoteWebDriver> action)
		{
			try
			{
				action(driver);
			}
			catch (Exception e)
			{
				LogWebDriverError(e);
			}
		}

		public static T TryExecute<T>(this IRemoteWebDriver driver, Func<IRemoteWebDriver, T> func, T defaultValue)
		{
			try
			{
				return func(driver);
			}
			catch (Exception e)
			{
				LogWebDriverError(e);
				return defaultValue;
			}
		}

		public static T TryExecute<T>(this IRemoteWebDriver driver, Func<IRemoteWebDriver, T> func)
		{
			// Failures return default(T), e.g. null for references and false for bool.
			return TryExecute(driver, func, default(T));
		}

		public static void TryExecute(this IScriptable driver, Action<IScriptable> action)
		{
			try
			{
				action(driver);
			}
			catch (Exception e)
			{
				LogWebDriverError(e);
			}
		}

		public static T TryExecute<T>(this IScriptable driver, Func<IScriptable, T> func, T defaultValue)
		{
			try
			{
				return func(driver);
			}
			catch (Exception e)
			{
				LogWebDriverError(e);
				return defaultValue;
			}
		}

		private static void LogWebDriverError(Exception ex)
		{
			// Frame 2 skips this method and the TryExecute that called it, naming TryExecute's
			// caller; calls through the two-argument generic overload name that overload instead.
			var stackTrace = new StackFrame(2);
			var stackPointer = stackTrace.GetMethod();
			Logger.Error(ex, stackPointer.DeclaringType.Name + "." + stackPointer.Name + " got error.");
		}
	}
}
