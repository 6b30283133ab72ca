using Ranorex.Controls.Instrumentation.Models;

namespace Ranorex.Controls.Instrumentation.Interfaces.Mobile
{
    /// <summary>
    /// A settings page of the instrumentation wizard whose tab selector switches between its tabs.
    /// </summary>
    public interface IMultiTabViewModel
    {
        SettingsTab ActiveSetingsTab { get; set; }
    }
}
