/*
 * Finds where new members should be inserted in a code file and produces names that don't clash
 * with a class's existing members. GetPreferredInsertLocation combines the caret with the parser's
 * compilation unit to find the innermost class whose body holds the caret. If the caret is inside
 * a field, property or method, it moves the position to just above that member's doc comment and
 * attributes. ContainsCaret and GetAdditionalLineCount extend member regions upward by those
 * leading lines. GetUniqueName and IsNameUsedInClass check names, ignoring case.
 */
using ICSharpCode.AvalonEdit.Document;
using System;
using Ranorex;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Editor;
using Ranorex.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.Core;
using Ranorex.Core.Testing;
using TextLocation = ICSharpCode.SharpDevelop.Dom.TextLocation;

namespace Ranorex.Addins
{
    internal static class RxTestSuiteHelper
    {
        public static TextLocation GetPreferredInsertLocation(ITextEditor textEditorControl,
                                                              out IClass containingClass)
        {
            IClass containingField = null;

            var caret = textEditorControl.Caret;
            // The caret is 1-based; the work here is 0-based and converted back with +1 at the
            // end.
            int caretLine = caret.Line - 1;
            int caretColumn = caret.Column - 1;

            try
            {
                var parseInfo = ICSharpCode.SharpDevelop.ParserService.GetParseInformation(textEditorControl.FileName);
                ICompilationUnit compilationUnit = null;
                if (parseInfo != null)
                {
                    compilationUnit = parseInfo.CompilationUnit;
                }

                if (compilationUnit != null)
                {
                    // Innermost class at the caret; this is returned as the containing class, or
                    // null.
                    containingField = compilationUnit.GetInnermostClass(caret.Line, caret.Column);

                    IMember containingMember = null;
                    if (containingField != null)
                    {
                        // A caret above the body (for example on the class declaration line) or
                        // below it means there is no containing class.
                        if (caretLine < containingField.BodyRegion.BeginLine - 1)
                        {
                            // in class declaration
                            containingField = null;
                        }
                        else if (caretLine > containingField.BodyRegion.EndLine - 1)
                        {
                            // after class declaration
                            containingField = null;
                        }
                        else if (caretLine == containingField.BodyRegion.EndLine - 1)
                        {
                            // Caret in last line of class declaration, but not within class.
                            // Needed to get inside class
                            caretColumn = 0;
                            // On the closing line of the body, the position moves up one line so
                            // it falls inside the class. The column becomes the length of a
                            // preceding line, or 0 if that lookup throws.
                            try
                            {
                                caretColumn = textEditorControl.Document.GetLine(caretLine - 1).Length;
                            }
                            catch
                            {
                                // ignore
                            }
                            caretLine--;
                        }

                        if (containingField != null)
                        {
                            // Fields are searched first, then properties, then methods, each only
                            // if nothing has been found yet; within one kind the last match wins.
                            foreach (var field in containingField.Fields)
                            {
                                if (ContainsCaret(field, caretLine + 1, caretColumn + 1))
                                {
                                    containingMember = field;
                                }
                            }

                            if (containingMember == null)
                            {
                                foreach (var property in containingField.Properties)
                                {
                                    if (ContainsCaret(property, caretLine + 1, caretColumn + 1))
                                    {
                                        containingMember = property;
                                    }
                                }
                            }

                            if (containingMember == null)
                            {
                                foreach (var method in containingField.Methods)
                                {
                                    if (ContainsCaret(method, caretLine + 1, caretColumn + 1))
                                    {
                                        containingMember = method;
                                    }
                                }
                            }
                        }
                    }

                    if (containingMember != null)
                    {
                        // Insert before containingMember

                        var attributeOffset = GetAdditionalLineCount(containingMember);

                        caretLine = containingMember.Region.BeginLine - attributeOffset - 2;
                        caretColumn = containingMember.Region.BeginColumn - 1;
                    }
                }
            }
            catch (Exception e)
            {
                // A parser or lookup failure is logged; the position and class found up to that
                // point are still returned.
                LoggingService.Error("Could not resolve insert location for test variable: " + e);
            }

            containingClass = containingField;
            return new TextLocation(caretLine + 1, caretColumn + 1);
        }

        internal static string GetUniqueName(string name, IClass cls)
        {
            if (cls != null)
            {
                // Names are compared ignoring case, so "Test" clashes with an existing "test". The
                // suffix counts up from 1: "Var", "Var1", "Var2". A null class returns the name
                // unchanged.
                CaseInsensitiveString uniqueVariableName = name;
                int i = 1;
                while (IsNameUsedInClass(cls, uniqueVariableName))
                {
                    uniqueVariableName = name + i;
                    i++;
                }
                name = uniqueVariableName.ToString();
            }
            return name;
        }

        /// <summary>
        /// The class's own name counts as used, along with its property, method and field names.
        /// </summary>
        private static bool IsNameUsedInClass(IClass cl, CaseInsensitiveString name)
        {
            if ((CaseInsensitiveString)cl.Name == name)
            {
                return true;
            }
            foreach (var property in cl.Properties)
            {
                if ((CaseInsensitiveString)property.Name == name)
                {
                    return true;
                }
            }
            foreach (var method in cl.Methods)
            {
                if ((CaseInsensitiveString)method.Name == name)
                {
                    return true;
                }
            }
            foreach (var field in cl.Fields)
            {
                if ((CaseInsensitiveString)field.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when caretLine falls in the header range or in the body range; each range starts
        /// earlier by the member's doc comment and attribute lines.
        /// </summary>
        static bool ContainsCaret(IMember entity, int caretLine, int caretColumn)
        {
            int region1 = entity.Region.BeginLine;
            int region2 = entity.Region.EndLine;
            int region3 = entity.BodyRegion.BeginLine;
            int region4 = entity.BodyRegion.EndLine;

            // inculde lines of attributes
            int additional = GetAdditionalLineCount(entity);
            region1 -= additional;
            region3 -= additional;

            // region1 and region2 are header
            if (caretLine >= region1 && caretLine <= region2)
            {
                return true;
            }

            // region3 and region4 are body
            if (caretLine >= region3 && caretLine <= region4)
            {
                return true;
            }

            return false;
        }

        static int GetAdditionalLineCount(IMember entity)
        {
            int additional = 0;

            // XmlDoc comments
            string doc = entity.Documentation;
            if (!string.IsNullOrEmpty(doc))
            {
                // Counts the line breaks in the doc text; "a\nb\n" gives 2.
                additional = doc.Length - doc.Replace("\n", string.Empty).Length;
            }

            // attributes
            foreach (var a in entity.Attributes)
            {
                // Each attribute adds the number of lines it spans, and a TestVariable attribute
                // adds one more line on top of that.
                additional += a.Region.EndLine - a.Region.BeginLine + 1;

                if (a.AttributeType.FullyQualifiedName == typeof(TestVariableAttribute).FullName)
                {
                    additional += 1;
                }
            }
            return additional;
        }
    }
}
