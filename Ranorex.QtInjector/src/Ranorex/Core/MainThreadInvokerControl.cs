/*
 * A control that runs delegates on the thread that created its handle. Each Call overload uses
 * Control.Invoke from any other thread, which blocks until the delegate finishes and casts its
 * result to TRes. On the owning thread it calls the delegate directly.
 */
using System;
using System.Windows.Forms;
using Ranorex.Core.Invoker;

namespace Ranorex.Core
{
    /// <summary>
    /// Runs calls on the thread that created it (the application's main thread when the injector sets up), as the
    /// application's objects may only be used there.
    /// </summary>
    public class MainThreadInvokerControl : Control
    {
        public MainThreadInvokerControl()
        {
            // Creating the handle here ties the control to the constructing thread. Without a
            // handle, InvokeRequired returns false and calls would run on whatever thread made
            // them.
            CreateHandle();
        }

        public TRes Call<TRes>(CallFunc<TRes> func)
        {
            // Through Invoke, an exception thrown by func reaches the caller on the calling
            // thread.
            return InvokeRequired ? (TRes)Invoke(func) : func();
        }

        public TRes Call<TRes, T1>(CallFunc<TRes, T1> func, T1 a1)
        {
            return InvokeRequired ? (TRes)Invoke(func, a1) : func(a1);
        }

        public TRes Call<TRes, T1, T2>(CallFunc<TRes, T1, T2> func, T1 a1, T2 a2)
        {
            return InvokeRequired ? (TRes)Invoke(func, a1, a2) : func(a1, a2);
        }

        public TRes Call<TRes, T1, T2, T3>(CallFunc<TRes, T1, T2, T3> func, T1 a1, T2 a2, T3 a3)
        {
            return InvokeRequired ? (TRes)Invoke(func, a1, a2, a3) : func(a1, a2, a3);
        }

        public TRes Call<TRes, T1, T2, T3, T4>(CallFunc<TRes, T1, T2, T3, T4> func, T1 a1, T2 a2, T3 a3, T4 a4)
        {
            return InvokeRequired ? (TRes)Invoke(func, a1, a2, a3, a4) : func(a1, a2, a3, a4);
        }

        public TRes Call<TRes, T1, T2, T3, T4, T5>(CallFunc<TRes, T1, T2, T3, T4, T5> func, T1 a1, T2 a2, T3 a3, T4 a4, T5 a5)
        {
            return InvokeRequired ? (TRes)Invoke(func, a1, a2, a3, a4, a5) : func(a1, a2, a3, a4, a5);
        }
    }
}
