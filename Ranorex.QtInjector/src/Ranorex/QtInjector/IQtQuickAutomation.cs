using System;
using System.Collections.Generic;

namespace Ranorex.QtInjector
{
    public interface IQtQuickAutomation
    {
        ObjInfo GetQuickFromHandle(IntPtr hwnd);
        List<ObjInfo> GetChildren(long parent);
        List<ObjInfo> GetChildObjects(long parent);
        object GetQuickProperty(long obj, string name);
        bool SetQuickProperty(long obj, string name, object value);
        IList<ObjInfo> GetItemFromPoint(long itemId, int sx, int sy);
    }
}
