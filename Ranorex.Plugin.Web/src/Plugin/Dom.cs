using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using mshtml;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Dom service
    /// </summary>
    public interface IDom : Ranorex.Core.IpcRemotingService.IPingable
    {
        /// <summary>
        /// Lists the windows
        /// </summary>
        List<TabWindowInfo> GetAllWindows();

        /// <summary>
        /// Tab window info
        /// </summary>
        TabWindowInfo GetTabInfo(int wndId, int tabId);

        /// <summary>
        /// Selects a tab window
        /// </summary>
        void SelectTab(int wndId, int tabId);

        /// <summary>
        /// Closes a tab window
        /// </summary>
        void CloseTab(int wndId, int tabId);

        /// <summary>
        /// Sets a document value
        /// </summary>
        bool SetDocumentValue(int wndId, int tabId, string name, string value);
        
        /// <summary>
        /// Gets document rectangle
        /// </summary>
        /// <returns></returns>
        string GetDocumentRect(int wndId, int tabId, long frameId);

        /// <summary>
        /// Gets the document children
        /// </summary>
        List<NpPtr> GetDocumentChildren(int wndId, int tabId, long frameId);

        /// <summary>
        /// Gets the iframe children
        /// </summary>
        List<NpPtr> GetFrameElementChildren(NpPtr elemId);

        /// <summary>
        /// Gets the element value
        /// </summary>
        string GetElementValue(NpPtr elemId, string name);

        /// <summary>
        /// Sets the element value
        /// </summary>
        void SetElementValue(int wndId, int tabId, NpPtr elemId, string name, string value);

        /// <summary>
        /// Gets the element children
        /// </summary>
        List<NpChildRef> GetElementChildren(NpPtr elemId);

        /// <summary>
        /// Gets the element from point
        /// </summary>
        List<NpPtr> GetElementFromPoint(int wndId, int tabId, NpPtr frameElemId, int x, int y);

        /// <summary>
        /// Gets the element from uid
        /// </summary>
        List<NpPtr> GetElementFromUid(int wndId, int tabId, NpPtr frameElemId, string uidValue);

        /// <summary>
        /// Gets element from path
        /// </summary>
        FromPathResult GetElementFromPath(int wndId, int tabId, NpPtr frameElemId, string rxPath, bool findSingle);

        /// <summary>
        /// Gets element style
        /// </summary>
        string GetElementStyle(int wndId, int tabId, long frameId, NpPtr elemId, string name);

        /// <summary>
        /// Sets element style
        /// </summary>
        bool SetElementStyle(int wndId, int tabId, NpPtr elemId, string name, string value);

        /// <summary>
        /// Executes javascript script
        /// </summary>
        /// <returns></returns>
        string ExecuteScript(int wndId, int tabId, long frameId, NpPtr elemId, string methodName, params string[] args);
        
        /// <summary>
        /// Gets image element from image map
        /// </summary>
        NpPtr GetImageElementFromImageMap(int wndId, int tabId, NpPtr elemId);

        /// <summary>
        /// Invokes flash call function
        /// </summary>
        string InvokeFlashCallFunction(NpPtr elemId, string data);

        /// <summary>
        /// Performs click on element
        /// </summary>
        bool PerformClick(int wndId, int tabId, NpPtr elemId, int x, int y);

        /// <summary>
        /// Gets frame element frame id
        /// </summary>
        long GetFrameElementFrameId(NpPtr elemId);
        
        /// <summary>
        /// Reflects
        /// </summary>
        string Reflect(string type, int wndId, int tabId, string value);
    }

    ///<summary>
    /// IHTMLDOMAttribute interface
    ///</summary>
    [ComImport]
    [Guid("3050F4B0-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeLibType((short)0x1040)]
    interface IHTMLDOMAttribute
    {
        /// <summary>
        /// The nodeName property.
        /// </summary>
        [DispId(1000)]
        string nodeName
        {
            [DispId(1000)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The specified property.
        /// </summary>
        [DispId(1001)]
        bool specified
        {
            [DispId(1001)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }

    ///<summary>
    ///The IHTMLAttributeCollection interface.
    ///</summary>
    [DefaultMember("item")]
    [TypeLibType((short)0x1040)]
    [Guid("3050F4C3-98B5-11CF-BB82-00AA00BDCE0B")]
    [ComImport]
    interface IHTMLAttributeCollection
    {
        /// <summary>
        /// Gets the length property
        /// </summary>
        [DispId(1500)]
        int length
        {
            [DispId(1500)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(-4)]
        [TypeLibFunc(65)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IEnumerator GetEnumerator();
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object item([In, Optional, MarshalAs(UnmanagedType.Struct)] ref object name);
    }

    ///<summary>
    /// IHTMLDOMNode3 interface
    ///</summary>
    [ComImport]
    [Guid("305106E0-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    interface IHTMLDOMNode3
    {
        /// <summary>
        /// The prefix property.
        /// </summary>
        [DispId(-2147416992)]
        object prefix
        {
            [DispId(-2147416992)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(-2147416992)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// The localName property.
        /// </summary>
        [DispId(-2147416994)]
        object localName
        {
            [DispId(-2147416994)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        /// <summary>
        /// The namespaceURI property.
        /// </summary>
        [DispId(-2147416993)]
        object namespaceURI
        {
            [DispId(-2147416993)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The textContent property.
        /// </summary>
        [DispId(-2147416985)]
        object textContent
        {
            [DispId(-2147416985)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(-2147416985)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The IsEqualNode method
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-2147416991)]
        bool isEqualNode([In, MarshalAs(UnmanagedType.Interface)] IHTMLDOMNode3 otherNode);

        /// <summary>
        /// The LookupNamespaceURI method
        /// </summary>
        [DispId(-2147416990)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object lookupNamespaceURI([In, MarshalAs(UnmanagedType.Struct)] ref object pvarPrefix);

        /// <summary>
        /// The LookupPrefix method
        /// </summary>
        [DispId(-2147416989)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object lookupPrefix([In, MarshalAs(UnmanagedType.Struct)] ref object pvarNamespaceURI);

        /// <summary>
        /// The IsDefaultNamespace method
        /// </summary>
        [DispId(-2147416988)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool isDefaultNamespace([In, MarshalAs(UnmanagedType.Struct)] ref object pvarNamespace);

        /// <summary>
        ///  The AppendChild method
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-2147416844)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLDOMNode appendChild([In, MarshalAs(UnmanagedType.Interface)] IHTMLDOMNode newChild);

        /// <summary>
        /// The InsertBefore method
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(-2147416843)]
        IHTMLDOMNode insertBefore([In, MarshalAs(UnmanagedType.Interface)] IHTMLDOMNode newChild, [In, MarshalAs(UnmanagedType.Struct)] object refChild);

        /// <summary>
        /// The RemoveChild method
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-2147416842)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLDOMNode removeChild([In, MarshalAs(UnmanagedType.Interface)] IHTMLDOMNode oldChild);

        /// <summary>
        /// The ReplaceChild method
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(-2147416841)]
        IHTMLDOMNode replaceChild([In, MarshalAs(UnmanagedType.Interface)] IHTMLDOMNode newChild, [In, MarshalAs(UnmanagedType.Interface)] IHTMLDOMNode oldChild);

        /// <summary>
        /// The isSameNode method
        /// </summary>
        [DispId(-2147416987)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool isSameNode([In, MarshalAs(UnmanagedType.Interface)] IHTMLDOMNode3 otherNode);

        /// <summary>
        /// The compareDocumentPosition method
        /// </summary>
        [System.Runtime.InteropServices.DispId(-2147416986)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        ushort compareDocumentPosition([In, MarshalAs(UnmanagedType.Interface)] IHTMLDOMNode otherNode);

        /// <summary>
        /// the IsSupported method
        /// </summary>
        [DispId(-2147416835)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool isSupported([In, MarshalAs(UnmanagedType.BStr)] string feature, [In, MarshalAs(UnmanagedType.Struct)] object version);
    }

    /// <summary>
    /// The IHTMLDocument6 interface.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("30510417-98B5-11CF-BB82-00AA00BDCE0B")]
    interface IHTMLDocument6
    {
        /// <summary>
        /// The compatible property.
        /// </summary>
        [DispId(1103)]
        object compatible
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(1103)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The documentMode property.
        /// </summary>
        [DispId(1104)]
        object documentMode
        {
            [DispId(1104)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Get/Set onstorage
        /// </summary>
        [DispId(-2147412012)]
        object onstorage
        {
            [TypeLibFunc((TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind))]
            [DispId(-2147412012)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [TypeLibFunc((TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind))]
            [DispId(-2147412012)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// Get/Set onstoragecommit
        /// </summary>
        [DispId(-2147412011)]
        object onstoragecommit
        {
            [DispId(-2147412011)]
            [TypeLibFunc((TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind))]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147412011)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [TypeLibFunc((TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FDisplayBind))]
            set;
        }

        /// <summary>
        /// The getElementById method
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1107)]
        IHTMLElement2 getElementById([In, MarshalAs(UnmanagedType.BStr)] string bstrId);

        /// <summary>
        /// The updateSettings method
        /// </summary>
        [DispId(1109)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void updateSettings();
    }

    /// <summary>
    /// IHTMLScreen2 interface
    /// </summary>
    [ComImport]
    [TypeLibType((short)0x1040)]
    [Guid("3050F84A-98B5-11CF-BB82-00AA00BDCE0B")]
    interface IHTMLScreen2
    {
        /// <summary>
        /// The logicalXDPI property.
        /// </summary>
        [DispId(1009)]
        int logicalXDPI
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1009)]
            get;
        }

        /// <summary>
        /// The logicalYDPI property.
        /// </summary>
        [DispId(1010)]
        int logicalYDPI
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1010)]
            get;
        }

        /// <summary>
        /// The deviceXDPI property.
        /// </summary>
        [DispId(1011)]
        int deviceXDPI
        {
            [DispId(1011)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The deviceYDPI property.
        /// </summary>
        [DispId(1012)]
        int deviceYDPI
        {
            [DispId(1012)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }
}
