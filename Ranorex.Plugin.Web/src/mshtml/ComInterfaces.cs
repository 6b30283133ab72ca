// Stand-in for the mshtml interop assembly (Microsoft.mshtml is not served): the MSHTML COM interfaces that the
// web plug-in calls, declared as dispatch interfaces (members are bound by name through IDispatch), called members only.
using System;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("626FC520-A41E-11CF-A731-00A0C9082637")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument
    {
    }

    [ComImport]
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        IHTMLElement activeElement { get; }
        IHTMLElementCollection all { get; }
        IHTMLElement elementFromPoint(int x, int y);
        IHTMLWindow2 parentWindow { get; }
        string readyState { get; }
        string title { get; set; }
        string url { get; set; }
    }

    [ComImport]
    [Guid("3050F485-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument3
    {
        IHTMLElement documentElement { get; }
        IHTMLElement getElementById(string v);
    }

    [ComImport]
    [Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        object children { get; }
        void click();
        object document { get; }
        object getAttribute(string strAttributeName, int lFlags = 0);
        string id { get; set; }
        string innerHTML { get; set; }
        string innerText { get; set; }
        int offsetHeight { get; }
        int offsetLeft { get; }
        int offsetTop { get; }
        int offsetWidth { get; }
        string outerHTML { get; set; }
        IHTMLElement parentElement { get; }
        void scrollIntoView(object varargStart = null);
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);
        int sourceIndex { get; }
        IHTMLStyle style { get; }
        string tagName { get; }
    }

    [ComImport]
    [Guid("3050F434-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement2
    {
        int clientHeight { get; }
        int clientWidth { get; }
        IHTMLCurrentStyle currentStyle { get; }
        void focus();
        IHTMLRect getBoundingClientRect();
    }

    [ComImport]
    [Guid("3050F5DA-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDOMNode
    {
        object attributes { get; }
        object childNodes { get; }
        bool hasChildNodes();
        string nodeName { get; }
        int nodeType { get; }
        object nodeValue { get; set; }
    }

    [ComImport]
    [Guid("3050F6DB-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLFrameBase2
    {
        IHTMLWindow2 contentWindow { get; }
    }

    [ComImport]
    [Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLWindow2
    {
        IHTMLDocument2 document { get; }
        object screen { get; }
        object execScript(string code, string language = "JScript");
        void navigate(string url);
        void close();
    }

    [ComImport]
    [Guid("3050F4AE-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLWindow3
    {
        int screenLeft { get; }
        int screenTop { get; }
    }

    [ComImport]
    [Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElementCollection
    {
        int length { get; set; }
        object item(object name = null, object index = null);
        object tags(object tagName);
    }

    [ComImport]
    [Guid("3050F4A3-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLRect
    {
        int bottom { get; set; }
        int left { get; set; }
        int right { get; set; }
        int top { get; set; }
    }

    [ComImport]
    [Guid("3050F5AB-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDOMChildrenCollection
    {
        int length { get; }
        object item(int index);
    }

    [ComImport]
    [Guid("3050F3DB-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLCurrentStyle
    {
        object getAttribute(string strAttributeName, int lFlags = 0);
        string visibility { get; }
        object paddingLeft { get; }
        object paddingTop { get; }
        object borderLeftWidth { get; }
        object borderTopWidth { get; }
    }

    [ComImport]
    [Guid("3050F24F-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLObjectElement
    {
        string classid { get; }
        object @object { get; }
    }

    [ComImport]
    [Guid("3050F25F-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLEmbedElement
    {
    }

    [ComImport]
    [Guid("3050F240-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLImgElement
    {
        string useMap { get; set; }
    }

    [ComImport]
    [Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLStyle
    {
        object getAttribute(string strAttributeName, int lFlags = 0);
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);
    }

    public enum tagDOMNodeType
    {
        NODE_TEXT = 3,
    }
}
