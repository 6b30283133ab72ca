using System;
using System.Collections.Generic;

namespace Ranorex.QtInjector
{
    /// <summary>
    /// Interface IQtWidgetAutomation
    /// </summary>
    public interface IQtWidgetAutomation
    {
        ObjInfo GetWidgetFromHandle(IntPtr hwnd);
        long GetHandleFromWidget(long widgetId);
        IList<ObjInfo> GetWidgetFromPoint(long widgetId, int sx, int sy);
        IList<ObjInfo> GetChildren(long parent);
        object GetWidgetProperty(long obj, string name);
        bool SetWidgetProperty(long obj, string name, object value);
        object GetWidgetItemProperty(long obj, long item, string name, int index0, int index1);
        object GetWidgetTreeItemProperty(long obj, long item, string name, IList<int> treePath);
        object GetWidgetGfxItemProperty(long obj, long item, string name, IList<int> itemPath);
    }
}
