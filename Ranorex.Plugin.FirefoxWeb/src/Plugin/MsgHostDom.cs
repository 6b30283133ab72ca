using Ranorex.Core;
using Ranorex.Core.Ipc;
using static Ranorex.Core.IpcRemotingService;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The base class implementing <c><see cref="IDom"/></c> that works with the message host process.
    /// </summary>
    public abstract class MsgHostDom : System.MarshalByRefObject, IDom, IPingable
    {
        private static MsgService ms;
        private static readonly int noProcessId = -1;
        private bool? supportsFromPathSearch = null;

        /// <summary>
        /// Registers the specified type on a new IPC channel.
        /// </summary>
        /// <typeparam name="T">Type to register</typeparam>
        /// <param name="name">Name of the type to register</param>
        /// <param name="msgService">Message service</param>
        public static void RegisterRemoting<T>(string name, MsgService msgService) where T : MsgHostDom
        {
            RegisterRemoting<T>(name, msgService, noProcessId);
        }

        /// <summary>
        /// Registers the specified type on a new IPC channel.
        /// </summary>
        /// <typeparam name="T">Type to register</typeparam>
        /// <param name="name">Name of the type to register</param>
        /// <param name="msgService">Message service</param>
        /// <param name="processId">Process identifier</param>
        public static void RegisterRemoting<T>(string name, MsgService msgService, int processId) where T : MsgHostDom
        {
            string appendix = processId != -1 ? $"_{processId}" : string.Empty;
            string channelName = "Ranorex_" + name + "_Interface" + appendix;
            try
            {
                ms = msgService;
                IpcTransportSelector.RegisterServer<T>(channelName);
            }
            catch (System.Exception exception)
            {
                Trace.WriteLine("Failed to register IPC channel: " + exception);
            }
        }

        /// <summary>
        /// Prevents this object from expiring because of inactivity.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Gets info about all Tabs and their frame hierarchy.
        /// </summary>
        /// <returns>List of <link>TabWindowInfo</link> items.</returns>
        public List<TabWindowInfo> GetAllWindows()
        {
            List<TabWindowInfo> result = new List<TabWindowInfo>();
            FpJson.JsonObject reply = ms.Send("getAllWindows");
            if (ThrowOrShouldReturnDefault(reply)) return new List<TabWindowInfo>();
            foreach (FpJson.JsonObject wnd in reply.Get<FpJson.JsonArray>("windows"))
            {
                foreach (FpJson.JsonObject tab in wnd.Get<FpJson.JsonArray>("tabs"))
                {
                    TabWindowInfo info = CreateTabInfoFromReply(reply, wnd, tab);
                    result.Add(info);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets info about a specific Tab and its frame hierarchy.
        /// </summary>
        /// <param name="wndId">id of the window in which the tab is located</param>
        /// <param name="tabId">id of the tab to get info about</param>
        /// <returns>Info about the tab and its frame hierarchy.</returns>
        public TabWindowInfo GetTabInfo(int wndId, int tabId)
        {
            FpJson.JsonObject reply = ms.Send("getTab", wndId, tabId);
            if (ThrowOrShouldReturnDefault(reply)) return null;
            FpJson.JsonObject tab = reply.GetObject("tab");
            FpJson.JsonObject wnd = reply.GetObject("wnd");
            return CreateTabInfoFromReply(reply, wnd, tab);
        }

        /// <summary>
        /// Select the current tab.
        /// </summary>
        public void SelectTab(int wndId, int tabId)
        {
            ThrowOrShouldReturnDefault(ms.Send("selectTab", tabId));
        }

        /// <summary>
        /// Closes the tab.
        /// </summary>
        public void CloseTab(int wndId, int tabId)
        {
            ThrowOrShouldReturnDefault(ms.Send("closeTab", tabId));
        }

        /// <summary>
        /// Sets a property of the browser document.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="name">name of the property</param>
        /// <param name="value">value of the property</param>
        /// <returns>Whether setting the property succeeded</returns>
        public bool SetDocumentValue(int wndId, int tabId, string name, string value)
        {
            return name == "pageurl" && !ThrowOrShouldReturnDefault(
                ms.Send("navigateTab", tabId, value));
        }

        /// <summary>
        /// Gets the bounding rectangle of the document body or frame.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="frameId"></param>
        /// <returns>The bounding rectangle of the document body or frame.</returns>
        public virtual string GetDocumentRect(int wndId, int tabId, long frameId)
        {
            FpJson.JsonObject reply = ms.Send(tabId, frameId, "getDocumentRect");
            return ThrowOrShouldReturnDefault(reply) ? "0,0,0,0" : reply.GetString("rect");
        }

        /// <summary>
        /// Gets the body element of the document or frame.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="frameId"></param>
        /// <returns>Pointers to the child elements.</returns>
        public List<NpPtr> GetDocumentChildren(int wndId, int tabId, long frameId)
        {
            List<NpPtr> result = new List<NpPtr>();
            FpJson.JsonObject reply = ms.Send(tabId, frameId, "getDocumentChildren");
            if (ThrowOrShouldReturnDefault(reply)) return new List<NpPtr>();
            foreach (object o in reply.Get<FpJson.JsonArray>("children"))
            {
                int elemId = (int)(double)o;
                result.Add(new NpPtr(wndId, tabId, frameId, elemId));
            }
            return result;
        }

        /// <summary>
        /// Gets the child elements of the specified frame.
        /// </summary>
        /// <param name="elemId"></param>
        /// <returns>List of elements.</returns>
        public List<NpPtr> GetFrameElementChildren(NpPtr elemId)
        {
            List<NpPtr> result = new List<NpPtr>();
            FpJson.JsonObject reply = ms.Send(elemId.TabId, elemId.FrameId, "getFrameElementChildren", elemId.ElemRef);
            if (ThrowOrShouldReturnDefault(reply)) return new List<NpPtr>();
            foreach (object o in reply.Get<FpJson.JsonArray>("children"))
            {
                int childElemId = (int)(double)o;
                result.Add(new NpPtr(elemId.WndId, elemId.TabId, elemId.FrameId, childElemId));
            }
            return result;
        }

        /// <summary>
        /// Gets the frameId of the frame represented by the specified frame element.
        /// </summary>
        /// <param name="elemId"></param>
        /// <returns></returns>
        public long GetFrameElementFrameId(NpPtr elemId)
        {
            FpJson.JsonObject reply = ms.Send(elemId.TabId, elemId.FrameId,
                "getFrameElementFrameId", elemId.ElemRef);
            return ThrowOrShouldReturnDefault(reply) ? NpPtr.NoFrameId : (long)reply.GetNumber("frameid");
        }

        /// <summary>
        /// Gets the value of a property of the element.
        /// </summary>
        /// <param name="elemId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetElementValue(NpPtr elemId, string name)
        {
            FpJson.JsonObject reply = ms.Send(elemId.TabId, elemId.FrameId, "getElementValue", elemId.ElemRef, name);
            return ThrowOrShouldReturnDefault(reply) ? null : reply.GetString("value");
        }

        /// <summary>
        /// Sets the value of a property of the element.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="elemId"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetElementValue(int wndId, int tabId, NpPtr elemId, string name, string value)
        {
            ThrowOrShouldReturnDefault(
                ms.Send(elemId.TabId, elemId.FrameId, "setElementValue", elemId.ElemRef, name, value));
        }

        /// <summary>
        /// Gets the child elements of the element.
        /// </summary>
        /// <param name="elemId"></param>
        /// <returns>Pointers to the child elements.</returns>
        public List<NpChildRef> GetElementChildren(NpPtr elemId)
        {
            List<NpChildRef> result = new List<NpChildRef>();
            FpJson.JsonObject reply = ms.Send(elemId.TabId, elemId.FrameId, "getElementChildren", elemId.ElemRef);
            if (ThrowOrShouldReturnDefault(reply)) return new List<NpChildRef>();
            foreach (FpJson.JsonObject child in reply.Get<FpJson.JsonArray>("children"))
            {
                int childId = child.GetInt("id");
                string tag = child.GetString("tag");
                result.Add(new NpChildRef(elemId, childId, tag));
            }
            return result;
        }

        /// <summary>
        /// Gets the element(s) under the specified point in the given frame.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="x">x-coordinate</param>
        /// <param name="y">y-coordinate</param>
        /// <param name="frameElemId"></param>
        /// <returns>List of found elements.</returns>
        public List<NpPtr> GetElementFromPoint(int wndId, int tabId, NpPtr frameElemId, int x, int y)
        {
            List<NpPtr> result = new List<NpPtr>();
            FpJson.JsonObject reply = ms.Send(tabId, frameElemId.FrameId, "getElementFromPoint", frameElemId.ElemRef, x, y);
            if (ThrowOrShouldReturnDefault(reply)) return new List<NpPtr>();
            FpJson.JsonArray arr = reply.Get<FpJson.JsonArray>("lineage");
            if (arr == null) return new List<NpPtr>();
            foreach (object dval in arr)
            {
                result.Add(new NpPtr(wndId, tabId, frameElemId.FrameId, (int)(double)dval));
            }
            return result;
        }

        /// <summary>
        /// Gets the element(s) with the specified UID attribute value
        /// using the selector-unique stack.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="frameElemId"></param>
        /// <param name="uidValue"></param>
        /// <returns></returns>
        public List<NpPtr> GetElementFromUid(int wndId, int tabId, NpPtr frameElemId, string uidValue)
        {
            var result = new List<NpPtr>();
            FpJson.JsonObject reply = ms.Send(tabId, frameElemId.FrameId, "getElementFromUid",
                frameElemId.ElemRef, uidValue);
            if (ThrowOrShouldReturnDefault(reply)) return new List<NpPtr>();
            foreach (object dval in reply.Get<FpJson.JsonArray>("lineage"))
            {
                result.Add(new NpPtr(wndId, tabId, frameElemId.FrameId, (int)(double)dval));
            }
            return result;
        }

        /// <summary>
        /// Gets the element(s) with the specified XPath
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="frameElemId"></param>
        /// <param name="rxPath"></param>
        /// <param name="findSingle"></param>
        /// <returns></returns>
        public FromPathResult GetElementFromPath(int wndId, int tabId, NpPtr frameElemId, string rxPath, bool findSingle)
        {
            if (!supportsFromPathSearch.HasValue)
            {
                var getFeaturesReply = ms.Send("getFeatures");
                supportsFromPathSearch = getFeaturesReply.HasKey("fromPath");
            }

            if (!supportsFromPathSearch.Value)
            {
                return new FromPathResult {FoundLineages = null, DanglingElements = null};
            }

            FpJson.JsonObject reply = ms.Send(tabId, frameElemId.FrameId, "getElementFromPath",
                frameElemId.ElemRef, rxPath, findSingle);
            if (ThrowOrShouldReturnDefault(reply))
            {
                return new FromPathResult {FoundLineages = new List<List<NpPtr>>(), DanglingElements = new List<NpPtr>()};
            }

            var foundLineages = new List<List<NpPtr>>();
            var danglingElements = new List<NpPtr>();
            foreach (object[] chain in reply.Get<FpJson.JsonArray>("lineages"))
            {
                var lineage = new List<NpPtr>();
                foundLineages.Add(lineage);
                foreach (object element in chain)
                {
                    lineage.Add(new NpPtr(wndId, tabId, frameElemId.FrameId, (int) (double) element));
                }
            }

            foreach (object element in reply.Get<FpJson.JsonArray>("dangling"))
            {
                danglingElements.Add(new NpPtr(wndId, tabId, frameElemId.FrameId, (int) (double) element));
            }

            return new FromPathResult {FoundLineages = foundLineages, DanglingElements = danglingElements};
        }

        /// <summary>
        /// Gets the current value of a style property of the element.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="frameId"></param>
        /// <param name="elemId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetElementStyle(int wndId, int tabId, long frameId, NpPtr elemId, string name)
        {
            FpJson.JsonObject reply = ms.Send(
                !elemId.Equals(NpPtr.Invalid) ? elemId.TabId : tabId,
                !elemId.Equals(NpPtr.Invalid) ? elemId.FrameId : frameId,
                "getElementStyle", elemId.ElemRef, name);
            return ThrowOrShouldReturnDefault(reply) ? null : reply.GetString("value");
        }

        /// <summary>
        /// Sets the value of a style property of the element.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="elemId"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetElementStyle(int wndId, int tabId, NpPtr elemId, string name, string value)
        {
            return !ThrowOrShouldReturnDefault(
                ms.Send(elemId.TabId, elemId.FrameId, "setElementStyle", elemId.ElemRef, name, value));
        }
        /// <summary>
        /// Executes a script method on a web element by calling it with a set of arguments.
        /// </summary>
        /// <param name="wndId">The window ID.</param>
        /// <param name="tabId">The tab ID.</param>
        /// <param name="frameId">The frame ID.</param>
        /// <param name="elemId">The element pointer.</param>
        /// <param name="methodName">The name of the method to execute.</param>
        /// <param name="args">The arguments to pass to the method.</param>
        /// <returns>The result of the method execution as a string, or null if an error occurred.</returns>
        public string ExecuteScript(int wndId, int tabId, long frameId, NpPtr elemId, string methodName, params string[] args)
        {
            FpJson.JsonObject reply = ms.Send(elemId.Equals(NpPtr.Invalid) ? tabId : elemId.TabId, elemId.Equals(NpPtr.Invalid) ? frameId : elemId.FrameId, "executeScript", elemId.ElemRef, methodName, args);
            return ThrowOrShouldReturnDefault(reply) ? null : reply.GetString("result");
        }

        /// <summary>
        /// Gets the <c><see cref="NpPtr"/></c> of the img element that is associated with the <c><see cref="HTMLMapElement"/></c> referenced by
        /// the HTMLAreaElement with the specified <c><see cref="NpPtr"/></c>.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="elemId"></param>
        /// <returns></returns>
        public NpPtr GetImageElementFromImageMap(int wndId, int tabId, NpPtr elemId)
        {
            FpJson.JsonObject reply = ms.Send(elemId.TabId, elemId.FrameId, "getImageElementFromImageMap",
                elemId.ElemRef);
            if (ThrowOrShouldReturnDefault(reply)) return NpPtr.Invalid;
            int imgElemRef = reply.GetInt("imgid");
            return new NpPtr(elemId.WndId, elemId.TabId, elemId.FrameId, imgElemRef);
        }

        /// <summary>
        /// Calls a FlashMovie FlashCall Javascript function with the specified parameter.
        /// </summary>
        /// <param name="elemId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string InvokeFlashCallFunction(NpPtr elemId, string data)
        {
            FpJson.JsonObject reply = ms.Send(elemId.TabId, elemId.FrameId, "invokeFlashCallFunction",
                elemId.ElemRef, data);
            return ThrowOrShouldReturnDefault(reply) ? null : reply.GetString("result");
        }

        /// <summary>
        /// Performs a mouse click on a web element.
        /// </summary>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="elemId"></param>
        /// <param name="x">x-coordinate</param>
        /// <param name="y">y-coordinate</param>
        /// <returns></returns>
        public bool PerformClick(int wndId, int tabId, NpPtr elemId, int x, int y)
        {
            return !ThrowOrShouldReturnDefault(ms.Send(
                elemId.TabId, elemId.FrameId, "performClick", elemId.ElemRef, x, y));
        }

        /// <summary>
        /// Returns the value of the specified type echoed from the other process.
        /// </summary>
        /// <param name="type">Type of the object, either 'content', 'background' or 'msghost'</param>
        /// <param name="wndId"></param>
        /// <param name="tabId"></param>
        /// <param name="value">the value of the provided object</param>
        /// <returns>the echoed value from the other process</returns>
        public string Reflect(string type, int wndId, int tabId, string value)
        {
            if (type == "content")
            {
                FpJson.JsonObject reply = ms.Send(tabId, 0, "reflectContent", value, 42);
                return ThrowOrShouldReturnDefault(reply) ? null : reply.GetString("value");
            }

            if (type == "background")
            {
                FpJson.JsonObject reply = ms.Send(wndId, tabId, "reflectBackground", value, 42);
                return ThrowOrShouldReturnDefault(reply) ? null : reply.GetString("value");
            }

            if (type == "msghost")
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Pings the message host to keep IPC connection alive.
        /// </summary>
        public void Ping()
        {
        }

        private static TabWindowInfo CreateTabInfoFromReply(FpJson.JsonObject reply, FpJson.JsonObject wnd, FpJson.JsonObject tab)
        {
            int id = 0; if (tab.HasKey("id")) id = tab.GetInt("id");
            int index = 0; if (tab.HasKey("index")) index = tab.GetInt("index");
            bool selected = false; if (tab.HasKey("highlighted")) selected = tab.GetBool("highlighted");
            string url = ""; if (tab.HasKey("url")) url = tab.GetString("url");
            string title = ""; if (tab.HasKey("title")) title = tab.GetString("title");
            string status = ""; if (tab.HasKey("status")) status = tab.GetString("status");
            string version = ""; if (reply.HasKey("version")) version = reply.GetString("version");
            int width = 0; if (tab.HasKey("width")) width = tab.GetInt("width");
            int height = 0; if (tab.HasKey("height")) height = tab.GetInt("height");
            int windowId = 0; if (tab.HasKey("windowId")) windowId = tab.GetInt("windowId");

            bool wndFocused = false; if (wnd.HasKey("focused")) wndFocused = wnd.GetBool("focused");
            int wndTop = 0; if (wnd.HasKey("top")) wndTop = wnd.GetInt("top");
            int wndLeft = 0; if (wnd.HasKey("left")) wndLeft = wnd.GetInt("left");
            int wndWidth = 0; if (wnd.HasKey("width")) wndWidth = wnd.GetInt("width");
            int wndHeight = 0; if (wnd.HasKey("height")) wndHeight = wnd.GetInt("height");

            return new TabWindowInfo(
                id, index, selected, url, title, status, version, width, height, windowId,
                wndFocused, wndTop, wndLeft, wndWidth, wndHeight, System.IntPtr.Zero);
        }

        private static bool ThrowOrShouldReturnDefault(FpJson.JsonObject o)
        {
            if (o == null)
            {
                //if host doesn't answer, throw an exception 
                throw new RanorexException("Error in MsgHostDom call: No result was returned.");
            }
            if (o.HasKey("warnOnly") && o.GetBool("warnOnly"))
            {
                return true;
            }
            if (o.HasKey("err"))
            {
                throw new RanorexException("Error in MsgHostDom call: " + o.GetString("err"));
            }
            return false;
        }
    }
}
