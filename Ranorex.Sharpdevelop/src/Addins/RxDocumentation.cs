/*
 * Opens help for whatever is under the editor caret. ShowDocumentation resolves the caret
 * expression through the parser. Names that start with the product's own namespace prefix go to
 * the local API help file's keyword index. Other names go to online framework documentation,
 * narrowed by a version tag derived from the project's target framework. With no resolvable
 * expression, the API help opens at its start page. The other entry points open the online help
 * layout page, the API help or a named user-guide topic, each doing nothing when its help file
 * path can't be found.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Addins
{
    /// <summary>
    /// Helper class for documentation.
    /// </summary>
    internal class RxDocumentation
    {
        /// <summary>
        /// This method shows the documentation of a Ranorex code element or if the element could not be found, the whole API documentation.
        /// </summary>
        internal static void ShowDocumentation()
        {
            // Null when no text editor is active; the expression then stays null and the API help
            // opens without a keyword.
            ITextEditor textEditor = Sharpdevelop.SharpDevelopHelper.GetCurrentTextEditorControl();
            bool ranorexExpression = false;
            string documentExpression = null;
            if (textEditor != null)
            {
                documentExpression = GetCaretExpressionString(textEditor, out ranorexExpression);
            }
            if (!string.IsNullOrEmpty(documentExpression))
            {
                if (ranorexExpression)
                {
                    ShowRanorexApi(documentExpression);
                }
                else
                {
                    Solution solution = ProjectService.OpenSolution;
                    if (solution != null)
                    {
                        // textEditor is non-null here, since a non-empty expression can only come
                        // from it.
                        IProject project = solution.FindProjectContainingFile(textEditor.FileName);
                        if (project != null)
                        {
                            // Example: a project targeting v4.0 yields (v=vs.100), which is passed
                            // along with the search; unlisted versions yield an empty string and
                            // fall through.
                            string versionUrlString = GetVersionUrlSearchString(((MSBuildBasedProject) project).TargetFrameworkVersion);
                            if (!string.IsNullOrEmpty(versionUrlString))
                            {
                                MSHelpSystem.Core.DisplayHelp.DisplayHelpOnMSDN(documentExpression, versionUrlString);
                                return;
                            }
                        }
                    }
                    // Fallback when there is no solution, no owning project or an unmapped
                    // framework version: search without a version tag.
                    MSHelpSystem.Core.DisplayHelp.DisplayHelpOnMSDN(documentExpression, "");
                }
            }
            else
            {
                // Also reached when the caret expression could not be found, resolved to nothing,
                // or threw while resolving.
                ShowRanorexApi();
            }
        }

        /// <summary>
        /// This method shows the help of Ranorex studio.
        /// </summary>
        internal static void ShowHelp()
        {
            Core.Utils.Help.HelpService.ShowOnlineHelp(Core.Utils.Help.HelpKeywords.RanorexStudioLayout);
        }

        /// <summary>
        /// This method shows the API documentation.
        /// </summary>
        internal static void ShowRanorexApi()
        {
            ShowRanorexApi(null);
        }

        /// <summary>
        /// This method shows the Ranorex user guide with a specific filename
        /// </summary>
        /// <param name="filename">The html file in the user guide that should be shown.</param>
        internal static void ShowRanorexUserGuide(string filename)
        {
            // Shows the topic only when the guide path resolves; otherwise nothing happens.
            if (Core.Paths.TryGetRanorexUserGuidPath(filename, out string helpFile))
            {
                Help.ShowHelp(null, helpFile, HelpNavigator.Topic);
            }
        }

        /// <summary>
        /// This method checks the .NET version.
        /// </summary>
        private static string GetVersionUrlSearchString(string version)
        {
            // Matches exactly; any other value, for example v4.6, returns an empty string.
            if (version == "v2.0")
            {
                return "(v=vs.80)";
            }
            if (version == "v3.0")
            {
                return "(v=vs.85)";
            }
            if (version == "v3.5")
            {
                return "(v=vs.90)";
            }
            if (version == "v4.0")
            {
                return "(v=vs.100)";
            }
            if (version == "v4.5")
            {
                return "(v=vs.110)";
            }
            return string.Empty;
        }

        /// <summary>
        /// This method shows the help of Ranorex.
        /// </summary>
        /// <param name="keyword">The keyword to search for.</param>
        private static void ShowRanorexApi(string keyword)
        {
            if (Core.Paths.TryGetRanorexAPIPath(out string helpFile))
            {
                // An empty keyword opens the help at its default topic instead of the keyword
                // index.
                if (!string.IsNullOrEmpty(keyword))
                {
                    Help.ShowHelp(null, helpFile, HelpNavigator.KeywordIndex, keyword);
                }
                else
                {
                    Help.ShowHelp(null, helpFile, HelpNavigator.Topic);
                }
            }
        }

        /// <summary>
        /// This method returns the expression of the current caret position.
        /// </summary>
        /// <param name="textEditor">The text editor instance.</param>
        /// <param name="isRanorexExpression">Indicates whether the expression is a Ranorex expression.</param>
        private static string GetCaretExpressionString(ITextEditor textEditor, out bool isRanorexExpression)
        {
            // Set first so every early return and the exception path report false.
            isRanorexExpression = false;
            try
            {
                var fileName = (string) textEditor.FileName;
                // With no expression finder for this file type, null is returned.
                IExpressionFinder expressionFinder = Hornung.ResourceToolkit.ResourceResolverService.GetExpressionFinder(fileName);
                if (expressionFinder != null)
                {
                    var caretPos = textEditor.Caret;
                    var line = caretPos.Line;
                    var column = caretPos.Column;
                    var fileContent = textEditor.Document.Text;
                    // Searches from the character just before the caret.
                    var expressionResult = expressionFinder.FindFullExpression(fileContent, caretPos.Offset - 1);
                    string documentUrl = null;
                    if (!string.IsNullOrEmpty(expressionResult.Expression))
                    {
                        // A type result gives the class's full name. A member result gives the
                        // member's full name, or its declaring type's full name when that type is
                        // a delegate. A namespace result gives the namespace name. Any other
                        // result leaves null.
                        ResolveResult resolveResult = ParserService.Resolve(expressionResult, line, column, fileName, fileContent);
                        var typeResolveResult = resolveResult as TypeResolveResult;
                        if (typeResolveResult != null)
                        {
                            documentUrl = typeResolveResult.ResolvedClass.FullyQualifiedName;
                        }
                        var memberResolveResult = resolveResult as MemberResolveResult;
                        if (memberResolveResult != null)
                        {
                            if (memberResolveResult.ResolvedMember.DeclaringType.ClassType == ClassType.Delegate)
                            {
                                documentUrl = memberResolveResult.ResolvedMember.DeclaringType.FullyQualifiedName;
                            }
                            else
                            {
                                documentUrl = memberResolveResult.ResolvedMember.FullyQualifiedName;
                            }
                        }
                        var namespaceResolveResult = resolveResult as NamespaceResolveResult;
                        if (namespaceResolveResult != null)
                        {
                            documentUrl = namespaceResolveResult.Name;
                        }
                        // The prefix test runs on the full name chosen above; a null name leaves
                        // the flag false.
                        if (documentUrl != null && documentUrl.StartsWith("Ranorex"))
                        {
                            isRanorexExpression = true;
                        }

                        // In-product members are passed on as Type.Member, the keyword handed to
                        // the help index; for example, a member Click declared on type Button
                        // becomes Button.Click.
                        if (memberResolveResult != null)
                        {
                            if (isRanorexExpression)
                            {
                                documentUrl = memberResolveResult.ResolvedMember.DeclaringType.Name + "." +
                                              memberResolveResult.ResolvedMember.Name;
                            }
                        }
                        return documentUrl;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any resolution error is logged and treated as no expression, so the caller falls
                // back to the API start page.
                LoggingService.Error("Could not resolve caret expression: " + ex);
            }
            return null;
        }
    }
}
