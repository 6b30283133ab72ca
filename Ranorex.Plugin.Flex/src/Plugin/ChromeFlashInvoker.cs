/*
 * Forwards Flash calls to a Chrome element's flashcallfunction action and reads the movie URL from
 * its src attribute; no container window is reported.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	public class ChromeFlashInvoker : IFlashInvoker
	{
		readonly FlavorElement chromeElem;
		
		public ChromeFlashInvoker(FlavorElement chromeElem)
		{
			this.chromeElem = chromeElem;
		}
		
		public string CallFunction(string data)
		{
			return (string) chromeElem.InvokeAction(null, "flashcallfunction", new object[]{data});
		}	
		
		public string GetMovie()
		{
			return chromeElem.GetAttributeValue(null, "src") as string;
		}
		
		public IntPtr GetContainerWindow() 
		{
			return IntPtr.Zero;
		}
	}
}
