// Stand-in of the IDE framework's extension methods (ICSharpCode.SharpDevelop, not served): a text editor location as a parser library location.
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.NRefactory;

namespace ICSharpCode.SharpDevelop
{
    public static class ExtensionMethods
    {
        public static Location ToLocation(this TextLocation location) => new Location(location.Column, location.Line);
    }
}
