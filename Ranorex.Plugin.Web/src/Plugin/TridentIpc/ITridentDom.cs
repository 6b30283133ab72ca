/*
 * Declares the remote contract for reading and driving a Trident document held by another process.
 * Browsers and elements cross the boundary as IntPtr references rather than objects. A browser
 * reference obtained from a window handle through GetBrowserRefFromHandle is the entry point for
 * document queries, child listings and scripts, and the element references these return feed the
 * element calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ranorex.Plugin.TridentIpc
{
    public interface ITridentDom : Ranorex.Core.IpcRemotingService.IPingable
    {
        IntPtr GetBrowserRefFromHandle(IntPtr hwnd);
        string GetDocumentValue(IntPtr browserRef, string name);
        bool SetDocumentValue(IntPtr browserRef, string name, string val);
        List<Object[]> GetDocumentOrElementChildren(IntPtr browserRef, IntPtr elemRef);
        string GetElementValue(IntPtr elemRef, string name, bool isSpecialValue);
        Object GetFlashProxy(IntPtr elemRef);
        Rectangle GetElementRectangle(IntPtr elemRef, List<IntPtr> parentFrameElementRef, IntPtr browserRef);
        string GetElementVisible(IntPtr elemRef,List<IntPtr> parentFrameElementRef, IntPtr ieHandle);
        LinkedList<KeyValuePair<IntPtr, IntPtr>> GetChildLineageFromPoint(IntPtr browserRef, Point screenLocation, IntPtr ieHandle);
        LinkedList<KeyValuePair<IntPtr, IntPtr>> GetChildLineageFromUid(IntPtr browserRef, IntPtr elemRef, string uid);
        string GetElementStyle(IntPtr elemRef, string name);
        bool SetElementStyle(IntPtr elemRef, string name, string value);
        void SetElementValue(IntPtr elemRef, string name, string val);
        void PerformClick(IntPtr elemRef);
        string ExecuteScript(IntPtr browserRef, IntPtr elemRef, string code);
        /// <summary>
        /// Both reference-count calls take whole arrays, so several references can be adjusted in
        /// one remote call.
        /// </summary>
        void AddRefCounts(IntPtr[] ptrs);
        void ReleaseRefCounts(IntPtr[] ptrs);
        ITridentDom GetThreadDispatch(IntPtr hwnd);
    }
}
