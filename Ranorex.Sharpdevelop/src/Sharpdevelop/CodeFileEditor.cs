using System;
using System.IO;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Puts generated code into code files that exist already, and finds code regions in documents.
    /// </summary>
    internal static class CodeFileEditor
    {
        /// <summary>
        /// Writes the code to the existing code file; with a text compare, an unchanged file is left as it is.
        /// </summary>
        /// <returns>True if the file holds the code afterwards.</returns>
        internal static bool UpdateCode(string fileName, string code, bool textCompareRequired)
        {
            if (textCompareRequired && string.Equals(CodeGenUtil.GetTextContent(fileName), code, StringComparison.Ordinal))
                return true;

            FileService.SafeFileSave(fileName, code, true);
            return true;
        }

        /// <summary>
        /// The user code file belongs to the user: an existing file keeps its code, a new one gets the generated skeleton.
        /// </summary>
        internal static string GetUserCode(RecorderCodeGenInfo info, CodeFileInfo codeFileInfo)
        {
            if (File.Exists(codeFileInfo.FileName))
            {
                var existingCode = CodeGenUtil.GetTextContent(codeFileInfo.FileName);
                if (!string.IsNullOrEmpty(existingCode))
                    return existingCode;
            }
            return codeFileInfo.Code;
        }

        internal static int GetStartOffset(DomRegion region, IDocument document)
        {
            return document.PositionToOffset(region.BeginLine, region.BeginColumn);
        }

        internal static int GetEndOffset(DomRegion region, IDocument document)
        {
            return document.PositionToOffset(region.EndLine, region.EndColumn);
        }
    }
}
