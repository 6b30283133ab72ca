using System;
using System.Collections.Generic;
using Ranorex.Core;
using Invoker = Ranorex.Core.Invoker;

namespace Ranorex.QtInjector
{
    /// <summary>
    /// Implements the <see cref="IQtQuickAutomation"/> interface using a <see cref="QtQuickAutomationImpl"/>
    /// and a given main thread invoker control.
    /// </summary>
    public class QtQuickAutomation : MarshalByRefObject, IQtQuickAutomation
    {
        private MainThreadInvokerControl invoker;
        private QtQuickAutomationImpl impl;

        /// <summary>
        /// Initialized the QtQuickAutomation with a <see cref="IQtBaseAutomation"/> instance.
        /// </summary>
        /// <param name="base">QtBaseAutomation instance</param>
        /// <param name="invoker">Main thread invoker</param>
        public QtQuickAutomation(IQtBaseAutomation @base, MainThreadInvokerControl invoker)
        {
            impl = new QtQuickAutomationImpl(@base);
            this.invoker = invoker;
        }

        public virtual ObjInfo GetQuickFromHandle(IntPtr a0)
        {
            ObjInfo result = invoker.Call(new Invoker.CallFunc<ObjInfo, IntPtr>(impl.GetQuickFromHandle), a0);
            GC.KeepAlive(this);
            return result;
        }

        public virtual List<ObjInfo> GetChildren(long a0)
        {
            List<ObjInfo> result = invoker.Call(new Invoker.CallFunc<List<ObjInfo>, long>(impl.GetChildren), a0);
            GC.KeepAlive(this);
            return result;
        }

        public virtual List<ObjInfo> GetChildObjects(long a0)
        {
            List<ObjInfo> result = invoker.Call(new Invoker.CallFunc<List<ObjInfo>, long>(impl.GetChildObjects), a0);
            GC.KeepAlive(this);
            return result;
        }

        public virtual object GetQuickProperty(long a0, string a1)
        {
            object result = invoker.Call(new Invoker.CallFunc<object, long, string>(impl.GetQuickProperty), a0, a1);
            GC.KeepAlive(this);
            return result;
        }

        public virtual bool SetQuickProperty(long a0, string a1, object a2)
        {
            bool result = invoker.Call(new Invoker.CallFunc<bool, long, string, object>(impl.SetQuickProperty), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual IList<ObjInfo> GetItemFromPoint(long a0, int a1, int a2)
        {
            IList<ObjInfo> result = invoker.Call(new Invoker.CallFunc<IList<ObjInfo>, long, int, int>(impl.GetItemFromPoint), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual void Ping()
        {
        }

        //// This object is long-lasting.
        public override object InitializeLifetimeService()
        {
            return (null);
        }
    }
}
