/*
 * Parameterless subclass that gives the XAML designer a connected-state view model with a fixed
 * sample user name.
 */
namespace Ranorex.Integrations.Services.Connection.ViewModels.DesignTime
{
    internal sealed class ConnectionSuccessfulDesignTimeViewModel : ConnectionSuccessfulViewModel
    {
        public ConnectionSuccessfulDesignTimeViewModel() : base("test.user@mail.example")
        {
        }
    }
}
