// Stand-in of the IDE framework's code completion (ICSharpCode.SharpDevelop.Editor.CodeCompletion, not served): the documentation of an entry.
using System.Text.RegularExpressions;

namespace ICSharpCode.SharpDevelop.Editor.CodeCompletion
{
    public static class CodeCompletionItem
    {
        /// <summary>The text of an XML documentation comment: references by their names, tags dropped, white space joined.</summary>
        public static string ConvertDocumentation(string xmlDocumentation)
        {
            if (string.IsNullOrEmpty(xmlDocumentation))
                return string.Empty;
            var text = Regex.Replace(xmlDocumentation, "<(see|seealso)\\s+(cref|langword|href)=\"(?:[A-Z]:)?([^\"]*)\"\\s*/>", "$3");
            text = Regex.Replace(text, "<param(ref)?\\s+name=\"([^\"]*)\"\\s*/>", "$2");
            text = Regex.Replace(text, "<[^>]+>", " ");
            text = text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
            return Regex.Replace(text, "\\s+", " ").Trim();
        }
    }
}
