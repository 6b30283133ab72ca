// Stand-in of the IDE framework's message service interface (ICSharpCode.Core, not served): shows messages to the user.
namespace ICSharpCode.Core.Services
{
    public interface IMessageService
    {
        void ShowError(string message);
    }
}
