/*
 * Sends Flash calls to the Firefox element's embed element and takes the movie URL from its src
 * attribute; the container window is always IntPtr.Zero.
 */
using System;

namespace Ranorex.Plugin
{
	public class FirefoxFlashInvoker : IFlashInvoker
	{
		readonly FirefoxWebFlavorElement foxElem;
		
		public FirefoxFlashInvoker(FirefoxWebFlavorElement mozElem)
		{
			foxElem = mozElem;
		}
		
		public string CallFunction(string data)
		{
			return foxElem.InvokeOnEmbedElement(data);
		}	
		
		public string GetMovie()
		{
			return foxElem.GetAttributeValue(null, "src") as string;
		}
		
		public IntPtr GetContainerWindow() 
		{
			return IntPtr.Zero;
		}
	}
}
