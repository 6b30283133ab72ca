// Stand-in for the native Qt bridge: in the injector (originally mixed-mode C++/CLI) these members call into the
// Qt libraries of the application through the bridge (Rxqt). No Qt library is bound here: each call refuses.
using System;
using System.Collections.Generic;

namespace Ranorex.QtInjector
{
    public partial class QtQuickAutomationImpl
    {
        public virtual ObjInfo GetQuickFromHandle(IntPtr hwnd)
        {
            throw Rxqt.NotBound();
        }

        public virtual List<ObjInfo> GetChildren(long parent)
        {
            throw Rxqt.NotBound();
        }

        public virtual List<ObjInfo> GetChildObjects(long parent)
        {
            throw Rxqt.NotBound();
        }

        public virtual object GetQuickProperty(long obj, string name)
        {
            throw Rxqt.NotBound();
        }

        public virtual bool SetQuickProperty(long obj, string name, object value)
        {
            throw Rxqt.NotBound();
        }

        public virtual IList<ObjInfo> GetItemFromPoint(long itemId, int sx, int sy)
        {
            throw Rxqt.NotBound();
        }
    }
}
