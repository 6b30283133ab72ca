/*
 * Four connection states, each with alias names that share its value (0 to 3), so Pending equals
 * Connecting and LoginFailed equals Error.
 */
namespace Ranorex.Integrations.Services.Connection.ViewModels
{
    public enum ConnectionState
    {
        Initial,
        Disconnected = Initial,
        Login = Initial,
        LoginRequired = Initial,
        Connecting,
        Pending = Connecting,
        Connected,
        Success = Connected,
        Successful = Connected,
        LoginSuccess = Connected,
        Error,
        Failed = Error,
        Failure = Error,
        LoginFailed = Error
    }
}
