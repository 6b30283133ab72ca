using System;
using System.Collections.Generic;
using Ranorex.Core;
using Invoker = Ranorex.Core.Invoker;

namespace Ranorex.QtInjector
{
    /// <summary>
    /// Implements the <see cref="IQtWebKitAutomation"/> interface using a <see cref="QtWebKitAutomationImpl"/>
    /// and a given main thread invoker control.
    /// </summary>
    public class QtWebKitAutomation : MarshalByRefObject, IQtWebKitAutomation
    {
        private MainThreadInvokerControl invoker;
        private QtWebKitAutomationImpl impl;

        /// <summary>
        /// Initialized the QtWebKitAutomation with a <see cref="IQtBaseAutomation"/> instance.
        /// </summary>
        /// <param name="base">QtBaseAutomation instance</param>
        /// <param name="invoker">Main thread invoker</param>
        public QtWebKitAutomation(IQtBaseAutomation @base, MainThreadInvokerControl invoker)
        {
            impl = new QtWebKitAutomationImpl(@base);
            this.invoker = invoker;
        }

        public virtual string GetDocumentValue(long a0, string a1)
        {
            string result = invoker.Call(new Invoker.CallFunc<string, long, string>(impl.GetDocumentValue), a0, a1);
            GC.KeepAlive(this);
            return result;
        }

        public virtual bool SetDocumentValue(long a0, string a1, string a2)
        {
            bool result = invoker.Call(new Invoker.CallFunc<bool, long, string, string>(impl.SetDocumentValue), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual System.Collections.Generic.IList<long> GetDocumentChildren(long a0)
        {
            IList<long> result = invoker.Call(new Invoker.CallFunc<IList<long>, long>(impl.GetDocumentChildren), a0);
            GC.KeepAlive(this);
            return result;
        }

        public virtual IList<long> GetFrameElementChildren(long a0)
        {
            IList<long> result = invoker.Call(new Invoker.CallFunc<IList<long>, long>(impl.GetFrameElementChildren), a0);
            GC.KeepAlive(this);
            return result;
        }

        public virtual object GetElementValue(long a0, string a1)
        {
            object result = invoker.Call(new Invoker.CallFunc<object, long, string>(impl.GetElementValue), a0, a1);
            GC.KeepAlive(this);
            return result;
        }

        public virtual bool SetElementValue(long a0, string a1, string a2)
        {
            bool result = invoker.Call(new Invoker.CallFunc<bool, long, string, string>(impl.SetElementValue), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual IList<WebElemInfo> GetElementChildren(long a0)
        {
            IList<WebElemInfo> result = invoker.Call(new Invoker.CallFunc<IList<WebElemInfo>, long>(impl.GetElementChildren), a0);
            GC.KeepAlive(this);
            return result;
        }

        public virtual IList<long> GetElementFromPoint(long a0, long a1, int a2, int a3)
        {
            IList<long> result = invoker.Call(new Invoker.CallFunc<IList<long>, long, long, int, int>(impl.GetElementFromPoint),
                                               a0, a1, a2, a3);
            GC.KeepAlive(this);
            return result;
        }

        public virtual IList<long> GetElementFromUid(long a0, long a1, string a2)
        {
            IList<long> result = invoker.Call(new Invoker.CallFunc<IList<long>, long, long, string>(impl.GetElementFromUid), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual string GetElementStyle(long a0, string a1)
        {
            string result = invoker.Call(new Invoker.CallFunc<string, long, string>(impl.GetElementStyle), a0, a1);
            GC.KeepAlive(this);
            return result;
        }

        public virtual bool SetElementStyle(long a0, string a1, string a2)
        {
            bool result = invoker.Call(new Invoker.CallFunc<bool, long, string, string>(impl.SetElementStyle), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual string ExecuteScript(long a0, long a1, string a2)
        {
            string result = invoker.Call(new Invoker.CallFunc<string, long, long, string>(impl.ExecuteScript), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual long GetImageElementFromImageMap(long a0)
        {
            long result = invoker.Call(new Invoker.CallFunc<long, long>(impl.GetImageElementFromImageMap), a0);
            GC.KeepAlive(this);
            return result;
        }

        public virtual string InvokeFlashCallFunction(long a0, string a1)
        {
            string result = invoker.Call(new Invoker.CallFunc<string, long, string>(impl.InvokeFlashCallFunction), a0, a1);
            GC.KeepAlive(this);
            return result;
        }

        public virtual bool PerformClick(long a0, long a1, int a2, int a3)
        {
            bool result = invoker.Call(new Invoker.CallFunc<bool, long, long, int, int>(impl.PerformClick), a0, a1, a2, a3);
            GC.KeepAlive(this);
            return result;
        }

        public virtual void Ping()
        {
        }

        public override object InitializeLifetimeService()
        {
            return (null);
        }
    }
}
