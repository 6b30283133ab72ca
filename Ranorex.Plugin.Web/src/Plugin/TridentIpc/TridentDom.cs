/*
 * Carries DOM queries from another process into code hosted in the browser process over IPC
 * remoting. Inside the browser, RegisterRemoting records a dispatcher for the calling thread,
 * which pairs an invoker with an implementation. It publishes the TridentDom service once per
 * process under a name ending in the process id. A client finds that service through a window
 * handle's process and calls GetThreadDispatch, which returns a new proxy bound to the dispatcher
 * of the thread that owns the window. Each DOM method on the proxy hands its arguments to that
 * dispatcher's invoker and casts the boxed result back. A window's thread must have called
 * RegisterRemoting before a client can dispatch to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Ranorex;
using Ranorex.Core.WinApi;
using Ranorex.Core;

namespace Ranorex.Plugin.TridentIpc
{
    public class TridentDom : MarshalByRefObject, ITridentDom, IpcRemotingService.IPingable
    {
        // keep track of threads that are registered
        private static readonly Dictionary<int, TridentDispatch> dispatchers = new Dictionary<int, TridentDispatch>();
        
        // Remoting registration-only happens once
        private static bool ipcRegistered = false;
        
        /// <summary>
        /// Set only by the object initializer in GetThreadDispatch. On any other instance it stays
        /// null, and the DOM methods, which all dereference it, cannot be used there.
        /// </summary>
        private TridentDispatch disp;

        [DllImport("kernel32.dll")]
        static extern uint GetCurrentThreadId();
        
        /// <summary>
        /// This function is called from the agent; it is responsible 
        /// for tracking the the thread that the agent is injected into,
        /// as well as registering the remoting IPC channel. 
        /// </summary>
        public static void RegisterRemoting()
        {
            // The native thread id is the dictionary key. GetThreadDispatch later looks it up with
            // the id that GetWindowThreadProcessId reports for a window.
            int tid = (int) GetCurrentThreadId();
                       
            System.Diagnostics.Trace.WriteLine("RanorexIEAddon: register tid=" + tid + " pid=" + Win32.GetCurrentProcessId());
            // A second call from an already registered thread does nothing. Each new thread adds
            // its own dispatcher.
            if (!dispatchers.ContainsKey(tid))
            {
                // We don't just lock this, because there is a deadlock scenario as soon as the lock needs to be released
                dispatchers[tid] = new TridentDispatch()
                {
                    Invoker = new InvokerControl(),
                    Impl = new TridentDomImpl()
                };

                // If registration threw, the flag stays false, so the next call from a new thread
                // tries again.
                if(!ipcRegistered)
                {
                    try
                    {
                        
                        int currentPid = Win32.GetCurrentProcessId();
                        // The process id in the name lets GetClientInterface rebuild it from any
                        // window handle of this process.
                        IpcRemotingService.Register<TridentDom>("Ranorex_Trident_Interface_" + currentPid);
                        ipcRegistered = true;
                    }
                    catch(Exception exc)
                    {
                        System.Diagnostics.Trace.WriteLine("RanorexIEAddon: Failed to register IPC channel: " + exc);
                    }
                }
            }
        }
        
        /// <summary>
        /// This function is called from Ranorex.dll
        /// in order to obtain an object reference for the browser-side marshal-by-reference object,
        /// given the process id and IE handle.
        /// </summary>
        /// <param name="hwnd">IE handle</param>
        /// <returns></returns>
        public static ITridentDom GetClientInterface(IntPtr hwnd)
        {
            int pid=0;
            // Only the process id is needed to reach the service. The window's thread is resolved
            // later, inside the browser process, by GetThreadDispatch.
            Win32.GetWindowThreadProcessId(hwnd, out pid);
            // Two remote steps. The first fetches the published service object, and the second
            // asks it for a per-thread proxy, which returns to the caller as a remote reference.
            return IpcRemotingService.GetClientInterface<ITridentDom>("Ranorex_Trident_Interface_" + pid, typeof(TridentDom).Name).GetThreadDispatch(hwnd);
            
        }

        public override object InitializeLifetimeService()
        {
            // A null lease means the object never expires, so proxies held by the client are not
            // dropped by the remoting lease timeout.
            return null;
        }

        public ITridentDom GetThreadDispatch(IntPtr hwnd)
        {
            // Only the undispatched service object may create proxies. A proxy asking again is
            // rejected.
            if(disp != null)
            {
                throw new RanorexException("Cannot call GetThreadDispatch on an already dispatched proxy.");
            }
            int ieThreadPid=0;
            // The return value is the id of the thread that created the window, the same kind of
            // id stored by RegisterRemoting.
            int ieThreadId = Win32.GetWindowThreadProcessId(hwnd, out ieThreadPid);
            TridentDispatch thr;
            if (!dispatchers.TryGetValue(ieThreadId, out thr))
            {
                // Reached when the window's thread never registered, for example a window from
                // another thread of the same process.
                throw new RanorexException("Could not find an InvokerControl for thread id " + ieThreadId);
            }
            return new TridentDom() { disp = thr };
        }
        
        public IntPtr GetBrowserRefFromHandle(IntPtr hwnd)
        {
            // Every forwarding method follows this shape. Arguments travel through CallMethod as
            // an object array, the delegate casts each one back by position, and the boxed return
            // value is cast to the declared type. The delegate's argument order must therefore
            // match the order passed after it.
            return (IntPtr) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetBrowserRefFromHandle((IntPtr) args[0]);

            }, hwnd);
        }
        
        public string GetDocumentValue(IntPtr browserRef, string name)
        {
            return (string) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetDocumentValue((IntPtr) args[0], (string) args[1]);

            }, browserRef, name);
        }
        public string GetElementValue(IntPtr elemRef, string name, bool isSpecialValue)
        {
            return (string) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetElementValue((IntPtr) args[0], (string) args[1], (bool) args[2]);

            }, elemRef, name, isSpecialValue);
        }
        public Rectangle GetElementRectangle(IntPtr elemRef, List<IntPtr> parentFrameElemRef, IntPtr browserRef)
        {
            return (Rectangle) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetElementRectangle((IntPtr) args[0], (List<IntPtr>) args[1], (IntPtr) args[2]);

            }, elemRef, parentFrameElemRef, browserRef);
        }
        public List<object[]> GetDocumentOrElementChildren(IntPtr browserRef, IntPtr elemRef)
        {
            return (List<object[]>) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetDocumentOrElementChildren((IntPtr) args[0], (IntPtr) args[1]);

            }, browserRef, elemRef);
        }

        public bool SetDocumentValue(IntPtr browserRef, string name, string val)
        {
            return (bool) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.SetDocumentValue((IntPtr) args[0], (string) args[1], (string) args[2]);

            }, browserRef, name, val);
        }
        public string GetElementStyle(IntPtr elemRef, string name)
        {
            return (string) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetElementStyle((IntPtr) args[0], (string) args[1]);

            }, elemRef, name);
        }
        public bool SetElementStyle(IntPtr elemRef, string name, string value)
        {
            return (bool) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.SetElementStyle((IntPtr) args[0], (string) args[1], (string) args[2]);
            }, elemRef, name, value);
        }
        public void SetElementValue(IntPtr elemRef, string name, string val)
        {
            // Methods without a result return null from the delegate, because CallMethod expects
            // an object back.
            disp.Invoker.CallMethod(delegate(object[] args)
            {
                disp.Impl.SetElementValue((IntPtr) args[0], (string) args[1], (string) args[2]);
                return null;
            }, elemRef, name, val);
        }
        public LinkedList<KeyValuePair<IntPtr, IntPtr>> GetChildLineageFromPoint(IntPtr browserRef, Point screenLocation, IntPtr ieHandle)
        {
            return (LinkedList<KeyValuePair<IntPtr, IntPtr>>) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetChildLineageFromPoint((IntPtr) args[0], (Point) args[1], (IntPtr) args[2]);

            }, browserRef, screenLocation, ieHandle);
        }
        public LinkedList<KeyValuePair<IntPtr, IntPtr>> GetChildLineageFromUid(IntPtr browserRef, IntPtr elemRef, string uid)
        {
            return (LinkedList<KeyValuePair<IntPtr, IntPtr>>) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetChildLineageFromUid((IntPtr) args[0], (IntPtr) args[1], (string) args[2]);

            }, browserRef, elemRef, uid);
        }
        public object GetFlashProxy(IntPtr elemRef)
        {
            return disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetFlashProxy((IntPtr) args[0]);

            }, elemRef);
        }

        public string GetElementVisible(IntPtr elemRef, List<IntPtr> parentFrameElemRef, IntPtr browserRef)
        {
            return (string) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.GetElementVisible((IntPtr) args[0], (List<IntPtr>) args[1], (IntPtr) args[2]);

            }, elemRef, parentFrameElemRef, browserRef);
        }
        
        public string ExecuteScript(IntPtr browserRef, IntPtr elemRef, string code)
        {
            return (string) disp.Invoker.CallMethod(delegate(object[] args)
            {
                return disp.Impl.ExecuteScript((IntPtr) args[0], (IntPtr) args[1], (string) args[2]);

            }, browserRef, elemRef, code);
        }
        /// <summary>
        /// Forwards the whole pointer array in one call rather than one call per pointer.
        /// </summary>
        public void AddRefCounts(IntPtr[] ptrs)
        {
            disp.Invoker.CallMethod(delegate(object[] args)
            {
                disp.Impl.AddRefCounts((IntPtr[]) args[0]);
                return null;
            }, ptrs);
        }

        public void ReleaseRefCounts(IntPtr[] ptrs)
        {
            disp.Invoker.CallMethod(delegate(object[] args)
            {
                disp.Impl.ReleaseRefCounts((IntPtr[]) args[0]);
                return null;
            }, ptrs);
        }

        public void PerformClick(IntPtr elemRef)
        {
            try
            {
                // The click first goes through the invoker like every other call.
                disp.Invoker.CallMethod(delegate (object[] args)
                {
                    disp.Impl.PerformClick((IntPtr)args[0]);
                    return null;
                }, elemRef);
            }
            catch(COMException)
            {
                // This means, that our click has likely called window.confirm(...), blocking our window.dispatchMessage() thing.
                // So we resort to old behavior, of having the click happen on a worker thread:
                var clickThread = new System.Threading.Thread(PerformClickWorker);
                // Apartment state must be set before Start, because it cannot be changed once the
                // thread runs. The method returns without waiting, so the click finishes after
                // PerformClick has already returned.
                clickThread.SetApartmentState(System.Threading.ApartmentState.STA);
                clickThread.Start(elemRef);
                
            }
        }

        /// <summary>
        /// Gives remoting callers a call that reaches the object without touching the DOM.
        /// </summary>
        public void Ping()
        {
            // No-op test message for IPC operations
        }

        private void PerformClickWorker(object data)
        {
            // Runs on the worker thread and calls the implementation directly, without going
            // through the invoker.
            disp.Impl.PerformClick((IntPtr) data);
        }

        /// <summary>
        /// Holds one registered thread's invoker together with the implementation that its
        /// forwarded calls reach.
        /// </summary>
        private class TridentDispatch
        {
            public InvokerControl Invoker;
            public TridentDomImpl Impl;
        }

    }
}
