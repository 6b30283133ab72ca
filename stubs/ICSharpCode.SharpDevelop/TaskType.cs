// Stand-in of the IDE framework's task kind (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop
{
    public enum TaskType
    {
        Error,
        Warning,
        Message
    }
}
