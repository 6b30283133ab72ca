/*
 * Session-change hook calls that do nothing with the window handle.
 */
using System;

namespace Ranorex.Dex.Common.Util
{
	internal sealed partial class NoWindowsInterop
	{
		public void AddHookToSessionChange(IntPtr windowHandle)
		{
		}

		public void RemoveHookToSessionChange(IntPtr windowHandle)
		{
		}
	}
}
