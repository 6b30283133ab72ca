// Stand-in for the code-intelligence host's language names (not served): the language a handler serves.
namespace OmniSharp
{
    public static class LanguageNames
    {
        public const string CSharp = "C#";
    }
}
