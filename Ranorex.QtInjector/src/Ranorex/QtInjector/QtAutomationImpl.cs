
namespace Ranorex.QtInjector
{
    public partial class QtAutomationImpl : IQtBaseAutomation
    {
        private bool hookQtInstalled = false;

        public virtual IQtWidgetAutomation GetWidgetAutomation()
        {
            return null;
        }

        public virtual IQtQuickAutomation GetQuickAutomation()
        {
            return null;
        }

        public virtual IQtWebKitAutomation GetWebKitAutomation()
        {
            return null;
        }

        public virtual void Ping()
        {
        }
    }
}
