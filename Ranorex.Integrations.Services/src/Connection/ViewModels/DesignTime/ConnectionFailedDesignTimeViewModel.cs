/*
 * Parameterless subclass that gives the XAML designer a failed-state view model with a fixed
 * sample error message.
 */
namespace Ranorex.Integrations.Services.Connection.ViewModels.DesignTime
{
    internal sealed class ConnectionFailedDesignTimeViewModel : ConnectionFailedViewModel
    {
        public ConnectionFailedDesignTimeViewModel() : base("Some clever error message.")
        {
        }
    }
}
