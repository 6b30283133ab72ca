using System;
using System.Net.Sockets;
using System.Windows.Forms;
using ShockwaveFlashObjects;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flash player invoker interface
	/// </summary>
	public interface IFlashInvoker
	{
		string CallFunction(string data);
		string GetMovie();
		IntPtr GetContainerWindow();
	}
}
