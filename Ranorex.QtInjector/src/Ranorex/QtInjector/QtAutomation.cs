using System;

using Ranorex.Core;
using Invoker = Ranorex.Core.Invoker;
using static Ranorex.Core.IpcRemotingService;

namespace Ranorex.QtInjector
{
    public class QtAutomation : MarshalByRefObject, IPingable, IQtBaseAutomation
    {
        static MainThreadInvokerControl invoker;
        private QtAutomationImpl impl;
        IQtWidgetAutomation widget;
        IQtQuickAutomation quick;
        IQtWebKitAutomation webkit;

        public unsafe QtAutomation()
        {
            impl = new QtAutomationImpl();
            if (Rxqt.qtWidgetAutomation != null) widget = new QtWidgetAutomation(impl, invoker);
            if (Rxqt.qtQuickAutomation != null) quick = new QtQuickAutomation(impl, invoker);
            if (Rxqt.qtWebkitAutomation != null) webkit = new QtWebKitAutomation(impl, invoker);
        }

        public static void SetInvoker(MainThreadInvokerControl invoker)
        {
            QtAutomation.invoker = invoker;
        }

        public virtual string GetAppInfo()
        {
            string result = invoker.Call(new Invoker.CallFunc<string>(impl.GetAppInfo));
            GC.KeepAlive(this);
            return result;
        }

        public virtual object GetObjectProperty(long a0, string a1)
        {
            object result = invoker.Call(new Invoker.CallFunc<object, long, string>(impl.GetObjectProperty), a0, a1);
            GC.KeepAlive(this);
            return result;
        }

        public virtual bool SetObjectProperty(long a0, string a1, object a2)
        {
            bool result = invoker.Call(new Invoker.CallFunc<bool, long, string, object>(impl.SetObjectProperty), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual object GetObjectPropertyByIndex(long a0, int a1)
        {
            object result = invoker.Call(new Invoker.CallFunc<object, long, int>(impl.GetObjectPropertyByIndex), a0, a1);
            GC.KeepAlive(this);
            return result;
        }

        public virtual bool SetObjectPropertyByIndex(long a0, int a1, object a2)
        {
            bool result = invoker.Call(new Invoker.CallFunc<bool, long, int, object>(impl.SetObjectPropertyByIndex), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual object InvokeObjectMethodByIndex(long a0, int a1, object[] a2)
        {
            object result = invoker.Call(new Invoker.CallFunc<object, long, int, object[]>(impl.InvokeObjectMethodByIndex), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }
        public virtual object InvokeObjectMethod(long a0, string a1, object[] a2)
        {
            object result = invoker.Call(new Invoker.CallFunc<object, long, string, object[]>(impl.InvokeObjectMethod), a0, a1, a2);
            GC.KeepAlive(this);
            return result;
        }

        public virtual string[] GetObjectMetadata(long a0)
        {
            string[] result = invoker.Call(new Invoker.CallFunc<string[], long>(impl.GetObjectMetadata), a0);
            GC.KeepAlive(this);
            return result;
        }

        public virtual IQtWidgetAutomation GetWidgetAutomation()
        {
            return widget;
        }

        public virtual IQtQuickAutomation GetQuickAutomation()
        {
            return quick;
        }

        public virtual IQtWebKitAutomation GetWebKitAutomation()
        {
            return webkit;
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
