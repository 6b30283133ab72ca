namespace Ranorex.Integrations.Services.Connection.ViewModels
{
    public enum ConnectionState
    {
        Initial,
        Disconnected,
        Login,
        LoginRequired,
        Connecting,
        Pending,
        Connected,
        Success,
        Successful,
        LoginSuccess,
        Error,
        Failed,
        Failure,
        LoginFailed
    }
}
