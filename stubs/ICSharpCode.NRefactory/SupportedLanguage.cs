// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): the languages it parses
namespace ICSharpCode.NRefactory
{
    public enum SupportedLanguage { CSharp, VBNet }
}
