// Stand-in for the native Qt bridge: in the injector (originally mixed-mode C++/CLI) these members call into the
// Qt libraries of the application through the bridge (Rxqt). No Qt library is bound here: each call refuses.
using System;
using System.Collections.Generic;

namespace Ranorex.QtInjector
{
    public partial class QtAutomationImpl
    {
        public virtual string GetAppInfo()
        {
            throw Rxqt.NotBound();
        }

        public virtual object GetObjectProperty(long obj, string name)
        {
            throw Rxqt.NotBound();
        }

        public virtual bool SetObjectProperty(long objId, string propName, object value)
        {
            throw Rxqt.NotBound();
        }

        public virtual object GetObjectPropertyByIndex(long objId, int propMetaIndex)
        {
            throw Rxqt.NotBound();
        }

        public virtual bool SetObjectPropertyByIndex(long objId, int propMetaIndex, object value)
        {
            throw Rxqt.NotBound();
        }

        public virtual object InvokeObjectMethodByIndex(long objId, int methMetaIndex, object[] args)
        {
            throw Rxqt.NotBound();
        }

        public virtual object InvokeObjectMethod(long objId, string name, object[] args)
        {
            throw Rxqt.NotBound();
        }

        public virtual string[] GetObjectMetadata(long objId)
        {
            throw Rxqt.NotBound();
        }
    }
}
