using Ranorex.Core.Ipc;
using static Ranorex.Core.IpcRemotingService;
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.FirefoxIpc
{
	public class FirefoxDom : MarshalByRefObject, IDom, IPingable
	{
		/// <summary>
		/// Remote IDom proxy that every forwarding member calls; it is assigned once, in
		/// GetFirefoxClientInterface.
		/// </summary>
		private IDom instance;

		public static FirefoxDom GetFirefoxClientInterface(int processId)
		{
			FirefoxDom firefoxDom = new FirefoxDom();
			// The endpoint is keyed per process, so each Firefox process gets its own channel:
			// process id 4711 gives "Ranorex_Firefox_Interface_4711".
			string uid = $"Ranorex_Firefox_Interface_{processId}";
			// The host type's simple name, "FirefoxHostDom", serves as the object url on that
			// endpoint.
			string url = typeof(FirefoxHostDom).Name;
			firefoxDom.instance = IpcTransportSelector.Connect<IDom>(uid, url);
			return firefoxDom;
		}

		/// <summary>
		/// Returning null gives this remoting object an unlimited lease, so it is not collected
		/// while remote callers still hold it.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public List<TabWindowInfo> GetAllWindows() => instance.GetAllWindows();

		public TabWindowInfo GetTabInfo(int wndId, int tabId) => instance.GetTabInfo(wndId, tabId);

		public void SelectTab(int wndId, int tabId) => instance.SelectTab(wndId, tabId);

		public void CloseTab(int wndId, int tabId) => instance.CloseTab(wndId, tabId);

		public bool SetDocumentValue(int wndId, int tabId, string name, string value) => instance.SetDocumentValue(wndId, tabId, name, value);

		public string GetDocumentRect(int wndId, int tabId, long frameId) => instance.GetDocumentRect(wndId, tabId, frameId);

		public List<NpPtr> GetDocumentChildren(int wndId, int tabId, long frameId) => instance.GetDocumentChildren(wndId, tabId, frameId);

		public string GetElementValue(NpPtr elemId, string name) => instance.GetElementValue(elemId, name);

		public void SetElementValue(int wndId, int tabId, NpPtr elemId, string name, string value) => instance.SetElementValue(wndId, tabId, elemId, name, value);

		public List<NpChildRef> GetElementChildren(NpPtr elemId) => instance.GetElementChildren(elemId);

		public List<NpPtr> GetFrameElementChildren(NpPtr elemId) => instance.GetFrameElementChildren(elemId);

		public List<NpPtr> GetElementFromPoint(int wndId, int tabId, NpPtr frameElemId, int x, int y) => instance.GetElementFromPoint(wndId, tabId, frameElemId, x, y);

		public List<NpPtr> GetElementFromUid(int wndId, int tabId, NpPtr frameElemId, string uidValue) => instance.GetElementFromUid(wndId, tabId, frameElemId, uidValue);

		public FromPathResult GetElementFromPath(int wndId, int tabId, NpPtr frameElemId, string rxPath, bool findSingle) => instance.GetElementFromPath(wndId, tabId, frameElemId, rxPath, findSingle);

		public string GetElementStyle(int wndId, int tabId, long frameId, NpPtr elemId, string name) => instance.GetElementStyle(wndId, tabId, frameId, elemId, name);

		public bool SetElementStyle(int wndId, int tabId, NpPtr elemId, string name, string value) => instance.SetElementStyle(wndId, tabId, elemId, name, value);

		public NpPtr GetImageElementFromImageMap(int wndId, int tabId, NpPtr elemId)
		{
			return instance.GetImageElementFromImageMap(wndId, tabId, elemId);
		}

		public string InvokeFlashCallFunction(NpPtr elemId, string data)
		{
			return instance.InvokeFlashCallFunction(elemId, data);
		}

		public bool PerformClick(int wndId, int tabId, NpPtr elemId, int x, int y) => instance.PerformClick(wndId, tabId, elemId, x, y);

		/// <summary>
		/// The params array is passed on as it stands, so a call with no extra arguments forwards
		/// an empty array.
		/// </summary>
		public string ExecuteScript(int wndId, int tabId, long frameId, NpPtr elemId, string methodName, params string[] args)
		{
			return instance.ExecuteScript(wndId, tabId, frameId, elemId, methodName, args);
		}

		/// <summary>
		/// Deliberately empty: a successful call only shows that this object is reachable, and it
		/// never contacts the Firefox-side proxy.
		/// </summary>
		public void Ping()
		{
		}

		public long GetFrameElementFrameId(NpPtr elemId)
		{
			return instance.GetFrameElementFrameId(elemId);
		}

		public string Reflect(string type, int wndId, int tabId, string value)
		{
			return instance.Reflect(type, wndId, tabId, value);
		}
	}
}
