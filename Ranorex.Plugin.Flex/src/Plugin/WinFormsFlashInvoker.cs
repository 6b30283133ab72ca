/*
 * Runs Flash calls and the Movie lookup through the given element's InvokeRemotely, resolving the
 * Shockwave Flash object from its RemoteRef each time.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	public class WinFormsFlashInvoker : IFlashInvoker
	{
		readonly WinFormsFlavorElement wfl;
		readonly RemoteRef swfRef;
			
		public WinFormsFlashInvoker(WinFormsFlavorElement wfl, RemoteRef swfRef)
		{
			this.swfRef = swfRef;
			this.wfl = wfl;
		}
		
		public string CallFunction(string data)
		{
			// The lambda takes everything from inputData, with the RemoteRef at index 0 and the
			// command at index 1, and looks the flash object up in RefCache on the remote side.
			return (string)wfl.InvokeRemotely((System.Windows.Forms.Control ctrl, object inputData) => {
				var data2 = ((object[])inputData);
				var rref = (RemoteRef)data2[0];
				var flashCommand = (string)data2[1];
				var swfRef = RefCache.GetObject<ShockwaveFlashObjects.IShockwaveFlash>(rref);
				return swfRef.CallFunction(flashCommand);
			}, new object[] {swfRef, data});
		}
			
		public string GetMovie()
		{
			return (string)wfl.InvokeRemotely((System.Windows.Forms.Control ctrl, object inputData) => {
				var rref = (RemoteRef)((object[])inputData)[0];
				var swfRef = RefCache.GetObject<ShockwaveFlashObjects.IShockwaveFlash>(rref);
				return swfRef.Movie;
			}, new object[] {swfRef});
		}
		
		public IntPtr GetContainerWindow() 
		{
			return IntPtr.Zero;
		}
	}
}
