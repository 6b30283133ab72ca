
namespace Ranorex.QtInjector
{
    public partial class QtQuickAutomationImpl : IQtQuickAutomation
    {
        private IQtBaseAutomation @base;

        public QtQuickAutomationImpl(IQtBaseAutomation qtBase)
        {
            this.@base = qtBase;
        }

        public virtual void Ping()
        {
        }
    }
}
