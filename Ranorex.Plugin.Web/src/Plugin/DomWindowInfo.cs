using System;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Helper class that is used by the IE specific implementation of RetrieveMatchingWindows because of
	/// legacy IE imlementation details, which need to remember which DOM elements belong to which tabs.
	/// </summary>
	public class DomWindowInfo
	{
		public readonly IntPtr Ref;
		public readonly IntPtr Npp;
		public readonly int WindowId;
		public readonly int TabId;
		
		public DomWindowInfo(IntPtr reff, int windowId, int tabId, IntPtr npp)
		{
			Ref = reff;
			WindowId = windowId;
			TabId = tabId;
			Npp = npp;
		}
	}
}
