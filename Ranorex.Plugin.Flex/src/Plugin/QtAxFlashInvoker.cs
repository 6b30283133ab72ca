/*
 * Relays CallFunction and the Movie property by name through a remote proxy object; a non-string
 * result from CallFunction becomes null through the as cast.
 */
using System;
using Ranorex.Core.Proxy;

namespace Ranorex.Plugin
{
	public class QtAxFlashInvoker : IFlashInvoker
	{		
		readonly RemoteObject proxy;
		
		public QtAxFlashInvoker(RemoteObject proxy)
		{
			this.proxy = proxy;
		}
		
		
		public string CallFunction(string data)
		{
			return proxy.Invoke("CallFunction", data) as string;
		}
		
		public string GetMovie()
		{
			return proxy.Get<string>("Movie");
		}	
				
		public IntPtr GetContainerWindow() 
		{
			return IntPtr.Zero;
		}		
	}
}
