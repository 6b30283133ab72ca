// Stand-in of the IDE framework's parser service (ICSharpCode.SharpDevelop, not served): the event data of a parsed file
namespace ICSharpCode.SharpDevelop
{
    public class ParseInformationEventArgs : System.EventArgs
    {
    }
}
