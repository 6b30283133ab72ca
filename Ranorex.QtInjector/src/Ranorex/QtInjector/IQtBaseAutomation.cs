using Ranorex.Core;
using static Ranorex.Core.IpcRemotingService;


namespace Ranorex.QtInjector
{
    public interface IQtBaseAutomation : IPingable
    {
        string GetAppInfo();
        object GetObjectProperty(long obj, string name);
        bool SetObjectProperty(long objId, string propName, object value);
        object GetObjectPropertyByIndex(long objId, int propMetaIndex);
        bool SetObjectPropertyByIndex(long objId, int propMetaIndex, object value);
        object InvokeObjectMethodByIndex(long objId, int methMetaIndex, object[] args);
        object InvokeObjectMethod(long objId, string name, object[] args);
        string[] GetObjectMetadata(long objId);
        IQtWidgetAutomation GetWidgetAutomation();
        IQtQuickAutomation GetQuickAutomation();
        IQtWebKitAutomation GetWebKitAutomation();
    }
}
