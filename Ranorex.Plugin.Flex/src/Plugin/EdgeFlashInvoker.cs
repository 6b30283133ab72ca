/*
 * Routes Flash calls through the web element's Edge-specific call method and reads the movie from
 * the element's data attribute rather than src.
 */
using System;

namespace Ranorex.Plugin
{
	internal class EdgeFlashInvoker : IFlashInvoker
	{
		readonly WebFlavorElement objectElement;
		
		public EdgeFlashInvoker(WebFlavorElement wfe)
		{
			this.objectElement = wfe;
		}
			
		public string CallFunction(string data)
		{
			return objectElement.InvokeEdgeFlashCallFunction(data);
		}
			
		public string GetMovie()
		{
			return objectElement.GetAttributeValue(null, "data") as string;
		}
		
		public IntPtr GetContainerWindow() 
		{
			return IntPtr.Zero;
		}
	}
}
