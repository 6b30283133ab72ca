using System.Collections.Generic;

namespace Ranorex.QtInjector
{
    /// <summary>
    /// Interface IQtWebkitAutomation
    /// </summary>
    public interface IQtWebKitAutomation
    {
        string GetDocumentValue(long widgetId, string name);
        bool SetDocumentValue(long widgetId, string name, string value);
        IList<long> GetDocumentChildren(long widgetId);
        IList<long> GetFrameElementChildren(long elemId);
        object GetElementValue(long elemId, string name);
        bool SetElementValue(long elemId, string name, string value);
        IList<WebElemInfo> GetElementChildren(long elemId);
        IList<long> GetElementFromPoint(long widgetId, long frameElemId, int x, int y);
        IList<long> GetElementFromUid(long widgetId, long frameElemId, string uidValue);
        string GetElementStyle(long elemId, string name);
        bool SetElementStyle(long elemId, string name, string value);
        string ExecuteScript(long widgetId, long elemId, string code);
        long GetImageElementFromImageMap(long elemId);
        string InvokeFlashCallFunction(long elemId, string data);
        bool PerformClick(long widgetId, long elemId, int x, int y);
    }
}
