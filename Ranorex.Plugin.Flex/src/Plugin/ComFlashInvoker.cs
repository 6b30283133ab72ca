/*
 * Passes calls and the Movie property straight to a Shockwave Flash COM object and keeps the
 * container window handle given at construction.
 */
using System;

namespace Ranorex.Plugin
{
	internal class ComFlashInvoker : IFlashInvoker
	{
		readonly ShockwaveFlashObjects.IShockwaveFlash swf;
		readonly IntPtr containerWindow;
		
		public ComFlashInvoker( ShockwaveFlashObjects.IShockwaveFlash fl, IntPtr containerWindow)
		{
			swf = fl;
			this.containerWindow = containerWindow;
		}
		
		/// <summary>
		/// Without a window handle, GetContainerWindow returns IntPtr.Zero.
		/// </summary>
		public ComFlashInvoker(ShockwaveFlashObjects.IShockwaveFlash fl):this(fl, IntPtr.Zero){}
			
		public string CallFunction(string data)
		{
			return swf.CallFunction(data);
		}
			
		public string GetMovie()
		{
			return swf.Movie;
		}
		
		public IntPtr GetContainerWindow() 
		{
			return containerWindow;
		}
	}
}
