// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a line and column
namespace ICSharpCode.NRefactory
{
    public struct Location
    {
    }
}
