// Stand-in for the native Qt bridge: in the injector (originally mixed-mode C++/CLI) these members call into the
// Qt libraries of the application through the bridge (Rxqt). No Qt library is bound here: each call refuses.
using System;
using System.Collections.Generic;

namespace Ranorex.QtInjector
{
    public partial class QtWebKitAutomationImpl
    {
        public virtual string GetDocumentValue(long widgetId, string name)
        {
            throw Rxqt.NotBound();
        }

        public virtual bool SetDocumentValue(long widgetId, string name, string value)
        {
            throw Rxqt.NotBound();
        }

        public virtual IList<long> GetDocumentChildren(long widgetId)
        {
            throw Rxqt.NotBound();
        }

        public virtual IList<long> GetFrameElementChildren(long elemId)
        {
            throw Rxqt.NotBound();
        }

        public virtual object GetElementValue(long elemId, string name)
        {
            throw Rxqt.NotBound();
        }

        public virtual bool SetElementValue(long elemId, string name, string value)
        {
            throw Rxqt.NotBound();
        }

        public virtual IList<WebElemInfo> GetElementChildren(long elemId)
        {
            throw Rxqt.NotBound();
        }

        public virtual IList<long> GetElementFromPoint(long widgetId, long frameElemId, int x, int y)
        {
            throw Rxqt.NotBound();
        }

        public virtual IList<long> GetElementFromUid(long widgetId, long frameElemId, string uidValue)
        {
            throw Rxqt.NotBound();
        }

        public virtual string GetElementStyle(long elemId, string name)
        {
            throw Rxqt.NotBound();
        }

        public virtual bool SetElementStyle(long elemId, string name, string value)
        {
            throw Rxqt.NotBound();
        }

        public virtual string ExecuteScript(long widgetId, long elemId, string code)
        {
            throw Rxqt.NotBound();
        }

        public virtual long GetImageElementFromImageMap(long elemId)
        {
            throw Rxqt.NotBound();
        }

        public virtual string InvokeFlashCallFunction(long elemId, string data)
        {
            throw Rxqt.NotBound();
        }

        public virtual bool PerformClick(long widgetId, long elemId, int x, int y)
        {
            throw Rxqt.NotBound();
        }
    }
}
