// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): creates the parser of a language (C# only: Visual Basic files are not parsed here).
using System;
using System.IO;

namespace ICSharpCode.NRefactory
{
    public static class ParserFactory
    {
        public static IParser CreateParser(SupportedLanguage language, TextReader textSource)
        {
            if (language != SupportedLanguage.CSharp)
                throw new NotSupportedException("Only C# is parsed.");
            return new CSharpSyntaxParser(textSource.ReadToEnd());
        }

        public static SupportedLanguage? GetSupportedLanguage(string fileName)
        {
            var extension = Path.GetExtension(fileName ?? string.Empty);
            if (string.Equals(extension, ".cs", StringComparison.OrdinalIgnoreCase))
                return SupportedLanguage.CSharp;
            if (string.Equals(extension, ".vb", StringComparison.OrdinalIgnoreCase))
                return SupportedLanguage.VBNet;
            return null;
        }
    }
}
