// Stand-in for the native Qt bridge: in the injector (originally mixed-mode C++/CLI) these members call into the
// Qt libraries of the application through the bridge (Rxqt). No Qt library is bound here: each call refuses.
using System;
using System.Collections.Generic;

namespace Ranorex.QtInjector
{
    public partial class QtWidgetAutomationImpl
    {
        public virtual ObjInfo GetWidgetFromHandle(IntPtr hwnd)
        {
            throw Rxqt.NotBound();
        }

        public virtual long GetHandleFromWidget(long widgetId)
        {
            throw Rxqt.NotBound();
        }

        public virtual IList<ObjInfo> GetWidgetFromPoint(long widgetId, int sx, int sy)
        {
            throw Rxqt.NotBound();
        }

        public virtual IList<ObjInfo> GetChildren(long parent)
        {
            throw Rxqt.NotBound();
        }

        public virtual object GetWidgetProperty(long obj, string name)
        {
            throw Rxqt.NotBound();
        }

        public virtual bool SetWidgetProperty(long obj, string name, object value)
        {
            throw Rxqt.NotBound();
        }

        public virtual object GetWidgetItemProperty(long obj, long item, string name, int index0, int index1)
        {
            throw Rxqt.NotBound();
        }

        public virtual object GetWidgetTreeItemProperty(long obj, long item, string name, IList<int> treePath)
        {
            throw Rxqt.NotBound();
        }

        public virtual object GetWidgetGfxItemProperty(long obj, long item, string name, IList<int> itemPath)
        {
            throw Rxqt.NotBound();
        }
    }
}
