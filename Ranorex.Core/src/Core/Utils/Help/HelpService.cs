/*
 * Opens a help keyword's absolute URL through the Windows Shell.Application COM object, so the
 * shell picks the default handler.
 */
using System;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Utils.Help
{
	internal static class HelpService
	{
		public static void ShowOnlineHelp(HelpKeyword keyword)
		{
			keyword.CheckNotNull();

			dynamic dynamicShell = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));

			// run with the default editor
			dynamicShell.ShellExecute(keyword.AbsoluteUrl);
		}
	}
}
