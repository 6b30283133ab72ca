/*
 * Holds static helpers that sit between the recorder and repository model and the IDE's code
 * services: they map project languages and file extensions, build target paths and namespaces for
 * generated code files, and write or merge that code into the project. They also find user code
 * classes and methods in parsed compilation units and check which methods a recording may call.
 * When a recording's user code action changes name or arguments, the update methods rename
 * references, rewrite the parameter list and commit the code file. Most lookups go through either
 * cached parse information or a fresh parse, so results follow whatever the parser service last
 * saw. Calls that enter a user code cache context do so inside a using block, so each lookup stays
 * within that scope.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;

using CSharpBinding.FormattingStrategy;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.AddIn.Options;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Refactoring;
using ICSharpCode.VBNetBinding;

using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Testing;
using RxDom = ICSharpCode.SharpDevelop.Dom;

namespace Ranorex.Sharpdevelop
{
    public static class CodeGenUtil
    {
        /// <summary>
        /// Created lazily on first read: the backing field is passed by ref so the factory can fill
        /// it, and later reads return the same category.
        /// </summary>
        internal static MessageViewCategory RxCodeGenMessageViewCategory
        {
            get
            {
                if (rxCodeGenMessageViewCategory == null)
                {
                    MessageViewCategory.Create(ref rxCodeGenMessageViewCategory, "CodeGen", "Code Generation");
                }
                return rxCodeGenMessageViewCategory;
            }
        }

        /// <summary>
        /// A default-constructed token has no source behind it, so it never reports cancellation.
        /// </summary>
        internal static readonly CancellationToken CodeGenCancelToken = new CancellationToken();
        internal static MessageViewCategory rxCodeGenMessageViewCategory = null;

        /// <summary>
        /// Method names that are never offered as user code methods; they are compared
        /// case-insensitively against the name of each method.
        /// </summary>
        private static readonly string[] methodNameIgnoreList =
        {
            "#ctor", "#cctor", "run", "start"
        };

        /// <summary>
        /// Returns true if the method is declared in another class or is marked as user code method.
        /// </summary>
        public static bool IsMethodInheritedOrExteranl(IClass targetClass, IMethod m)
        {
            // Ordinal comparison of full names, so partial parts of the same class count as the
            // target, while a base class with any other name does not.
            if (!String.Equals(m.DeclaringType.FullyQualifiedName,
                targetClass.FullyQualifiedName, StringComparison.Ordinal))
                return true;
            if (HasAttribute<UserCodeMethodAttribute>(m))
                return true;
            return false;
        }

        /// <summary>
        /// Wraps the parser service's parseable content for the file in an editor document.
        /// </summary>
        public static IDocument GetCodeDoc(string fullFileName)
        {
            return DocumentUtilitites.LoadDocumentFromBuffer(ParserService.GetParseableFileContent(fullFileName));
        }

        public static void WriteGeneratedCodeToFile(IProject project, string fullFilePath, string code, string dependentUponFileName, string metadataTagName)
        {
            // The trailing true is passed straight to the file service; adding the file to the
            // project runs only after the save call returns.
            FileService.SafeFileSave(fullFilePath, code, true);

            // add file in project browser if not there
            ProjectUtil.AddFileItemToProjectBrowser(project, fullFilePath, dependentUponFileName, metadataTagName, false);
        }

        /// <summary>
        /// Builds the path from the project folder, the virtual folder of the primary file and the
        /// file name part of filename. Example: primary item at "Recordings\Rec1.rxrec", filename
        /// "X\Rec1.UserCode.cs", project dir "C:\P" gives "C:\P\Recordings\Rec1.UserCode.cs"; if
        /// the primary file is at the project root or not in the project, the result is
        /// "C:\P\Rec1.UserCode.cs".
        /// </summary>
        public static string GetFullPathForCodeFile(IProject project, string filename, string primaryFileName)
        {
            string relativePath = null;
            FileProjectItem primaryFpi = project.FindFile(primaryFileName);
            // Only the virtual folder of the primary item is used; any folder part of filename is
            // dropped later by Path.GetFileName.
            if (primaryFpi != null)
                relativePath = Path.GetDirectoryName(primaryFpi.VirtualName);

            // try folder. fix leading \ results to project root directory.
            if (string.IsNullOrEmpty(relativePath))
                relativePath = Path.Combine(project.Directory, Path.GetFileName(filename));
            else
                relativePath = Path.Combine(Path.Combine(project.Directory, relativePath), Path.GetFileName(filename));

            return relativePath;
        }

        /// <summary>
        /// Returns an empty string, not null, when the parser service has no content for the file.
        /// </summary>
        internal static string GetTextContent(string fullFileName)
        {
            string result = string.Empty;

            var content = ParserService.GetParseableFileContent(fullFileName);
            if (content != null)
                result = content.Text;

            return result;
        }

        /// <summary>
        /// With indenting turned off the input code comes back unchanged. With it on and a document
        /// given, the code argument is ignored and the reformatted text of that document is
        /// returned; otherwise a temporary document is built from code.
        /// </summary>
        public static string FormatDocument(string code, CodeGenLanguage lang, IDocument doc)
        {
            if (AlvoViaOptions.RxIndentCode)
            {
                // document format: should be a call to format a range, or even better a format region, but since we create a full document...
                if (doc == null)
                    doc = DocumentUtilitites.LoadDocumentFromBuffer(new StringTextBuffer(code));
                // Languages other than C# and VB leave the document as is, so the returned text is
                // the document text without reformatting.
                FormatDocument(lang, doc);
                code = doc.Text;
            }

            return code;
        }

        internal static void FormatDocument(CodeGenLanguage lang, IDocument doc)
        {
            // C# uses the AvalonEdit indentation strategy over the whole document with the editor
            // options; VB uses the VB binding's formatting strategy.
            if (lang == CodeGenLanguage.CSharp)
                (new CSharpIndentationStrategy(new TextEditorOptions(CodeEditorOptions.Instance))).Indent(new DocumentAccessor(doc), true);
            else if (lang == CodeGenLanguage.VBNet)
                (new VBNetFormattingStrategy()).IndentDocument(doc);

        }

        internal static AbstractViewContentWithRepository GetOpenViewContentWithRepository(ICSharpCode.SharpDevelop.Project.FileProjectItem fpi)
        {
            AbstractViewContentWithRepository viewContentWithRepo = null;
            if (fpi != null)
            {
                // Recording items are checked before repository items, and null comes back when
                // neither view is open or the item is null.
                if (fpi.IsRecording)
                    viewContentWithRepo = RecorderUtil.GetOpenedRecordingViewContent(fpi.FileName);
                else if (fpi.IsRepository)
                    viewContentWithRepo = RepositoryUtil.GetOpenedRepositoryViewContent(fpi.FileName, null);
            }
            return viewContentWithRepo;
        }

        /// <summary>
        /// Generated code is written with four-space indentation; this converts leading whitespace
        /// to the editor's configured indent string when code indenting is on and that string
        /// differs.
        /// </summary>
        public static string UpdateIndent(string newCode)
        {

            string defaultRxIndentStr = ICSharpCode.AvalonEdit.AddIn.Options.CodeEditorOptions.Instance.IndentationString;
            string indentString = new string(' ', 4);
            // Example with a tab indent string: "        x();" (eight spaces) becomes "\t\tx();",
            // and six spaces become "\t" plus two spaces, since only whole four-space runs are
            // replaced. Tabs already in the prefix stay as they are.
            if (AlvoViaOptions.RxIndentCode && defaultRxIndentStr != indentString)
            {
                StringBuilder repCodeSb = new StringBuilder();
                using (StringReader sr = new StringReader(newCode))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        char[] delimiters = new char[] { ' ', '\t' };
                        // Only leading spaces and tabs form the prefix; the rest of the line is
                        // copied untouched.
                        string strAfterLeadingWhiteSpace = line.TrimStart(delimiters);
                        int countLeadingWhitespaces = line.Length - strAfterLeadingWhiteSpace.Length;
                        if (countLeadingWhitespaces > 0)
                        {
                            string linePrefix = line.Substring(0, countLeadingWhitespaces);
                            linePrefix = linePrefix.Replace(indentString, defaultRxIndentStr);
                            repCodeSb.Append(linePrefix);
                            repCodeSb.AppendLine(strAfterLeadingWhiteSpace);
                        }
                        else
                        {
                            // AppendLine adds a line break after every line, including the last,
                            // so the result always ends with a newline even if the input did not.
                            repCodeSb.AppendLine(line);
                        }

                    }
                }
                return repCodeSb.ToString();
            }
            else
            {
                return newCode;
            }
        }

        /// <summary>
        /// New or untracked files are written whole and added to the project; files that already
        /// exist and are in the project are merged through the code file editor, which is told
        /// whether to compare text first.
        /// </summary>
        public static bool WriteCodeToFile(CodeGenInfo codeGenInfo, CodeFileInfo codeFileInfo,
            bool textCompareRequired)
        {
            bool successfullyWritten = true;

            if (codeFileInfo.FileProjectItem == null || !File.Exists(codeFileInfo.FileName))
            {
                WriteGeneratedCodeToFile(codeGenInfo.Project, codeFileInfo.FileName, codeFileInfo.Code, codeGenInfo.PrimaryFileName, codeFileInfo.MetadataTagName);
                // Success for a new file is judged by reading FileProjectItem again after the
                // write and checking that it is set.
                successfullyWritten = (codeFileInfo.FileProjectItem != null);
            }
            else
            {
                // Returns the editor's own result, so a false here comes from the update call, not
                // from a file check.
                successfullyWritten = CodeFileEditor.UpdateCode(codeFileInfo.FileName, codeFileInfo.Code, textCompareRequired);
            }
            return successfullyWritten;
        }

        /// <summary>
        /// The language comes only from the project's language string, so it throws for any project
        /// that is neither C# nor VB.
        /// </summary>
        public static CodeGenLanguage FixCodeFileName(IProject project, ref string filename)
        {
            return MapLanguageToCodeGenLanguage(project.Language);
        }

        /// <summary>
        /// Python has an extension here but no CodeGenLanguage mapping below; unknown strings throw
        /// ArgumentException.
        /// </summary>
        public static string MapLanguageToFileExt(string lang)
        {
            switch (lang)
            {
                case "C#": return ".cs";
                case "VBNet": return ".vb";
                case "Python": return ".py";
                default:
                    throw new ArgumentException("Invalid language string: '" + lang + "'");
            }
        }

        public static CodeGenLanguage MapFileNameToCodeGenLanguage(string fileName)
        {
            var filExt = Path.GetExtension(fileName);

            return MapFileExtToCodeGenLanguage(filExt);
        }

        /// <summary>
        /// Accepts either a bare extension or a full file name. The comparison is case-sensitive,
        /// so ".CS" throws like any other unknown extension.
        /// </summary>
        public static CodeGenLanguage MapFileExtToCodeGenLanguage(string fileExt)
        {
            // Path.GetExtension of ".cs" is ".cs" again, and of "a.vb" it is ".vb".
            fileExt = Path.GetExtension(fileExt);

            switch (fileExt)
            {
                case ".cs":
                    return CodeGenLanguage.CSharp;
                case ".vb":
                    return CodeGenLanguage.VBNet;
                default:
                    throw new ArgumentException("Invalid file extention : '" + fileExt + "'");
            }
        }


        public static CodeGenLanguage MapLanguageToCodeGenLanguage(string lang)
        {
            switch (lang)
            {
                case "C#":
                    return CodeGenLanguage.CSharp;
                case "VBNet":
                    return CodeGenLanguage.VBNet;
                default:
                    throw new ArgumentException("Invalid language string: '" + lang + "'");
            }
        }

        /// <summary>
        /// Matching is by simple type name only, e.g. "UserCodeMethodAttribute", so an attribute
        /// with that name from any namespace counts.
        /// </summary>
        public static bool HasAttribute<T>(this RxDom.IClass c)
        {
            var match = typeof(T).Name;
            foreach (var attribute in c.Attributes)
            {
                if (IsAttributeOfType(attribute, match))
                    return true;
            }
            return false;
        }

        public static bool HasAttribute<T>(this RxDom.IMethod m)
        {
            var match = typeof(T).Name;
            foreach (var attribute in m.Attributes)
            {
                if (IsAttributeOfType(attribute, match))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for assemblies whose references are filtered: Ranorex, System and mscorlib
        /// assemblies, and outputs of projects in the open solution. A null content is never
        /// filtered.
        /// </summary>
        internal static bool IsFilteredReference(this ReflectionProjectContent reflectionProjectContent)
        {
            if (reflectionProjectContent == null)
                return false;

            var assemblyName = reflectionProjectContent.AssemblyFullName;

            // Integration add-in assemblies are checked first because they also start with
            // "Ranorex." and must not be filtered.
            const string addInPrefix = "Ranorex.Integrations.";
            if (assemblyName.StartsWith(addInPrefix, StringComparison.OrdinalIgnoreCase))
                return false;
            // Example: "System.Xml, ..." and "Ranorex.Core, ..." are filtered,
            // "Ranorex.Integrations.X, ..." is not, and any other assembly is filtered only if it
            // matches a solution project's output.
            return (assemblyName.StartsWith("Ranorex.") ||
                assemblyName.StartsWith("System") ||
                assemblyName.StartsWith("mscorlib") || IsReflectionProjectRefOfSolutionProject(reflectionProjectContent));
        }

        /// <summary>
        /// Returns the user code methods a recording can offer: either the recently chosen ones,
        /// ordered by recency, or all selectable ones sorted by name.
        /// </summary>
        public static List<UserCodeMethodInfo> QueryUserCodeMethodNameStandardValues(string recordTableFileName, bool filterOnMostRecent)
        {
            List<string> recentSelections;
            using (var ucContext = UserCodeCacheContext.Enter(recordTableFileName))
            {
                var fpi = ProjectService.FindFile(recordTableFileName);
                var project = fpi != null ? fpi.Project : null;

                // An empty list comes back when the record file has no user code context or class,
                // or is not in a project.
                if (ucContext == null || ucContext.UserCodeClass == null || project == null)
                    return new List<UserCodeMethodInfo>();

                // Recent selections are stored as strings per project; list order is the order
                // used for sorting below.
                recentSelections = project.ProjectSpecificProperties.Get("recentusercodeselections", new string[] { }).ToList();

                // The recent filter compares each method info's ValueWrapper string with the
                // stored strings and skips the selectability check entirely.
                List<UserCodeMethodInfo> selectableMethodInfos = ucContext.GetMethodInfoIMethodLookup()
                .Where(infMethKVP => filterOnMostRecent ? recentSelections.Contains(infMethKVP.Key.ValueWrapper.ToString()) : IsSelectableUserCodeMethod(infMethKVP.Value, ucContext.UserCodeClass))
                .Select(infMethKVP => infMethKVP.Key)
                .ToList();

                // A method missing from the recent list would get index -1, but the recent filter
                // already removed such methods, so only stored positions are compared.
                selectableMethodInfos.Sort((infoA, infoB) =>
                {
                    if (!filterOnMostRecent)
                        return infoA.Name.CompareTo(infoB.Name);
                    return recentSelections.IndexOf(infoA.ValueWrapper.ToString()).CompareTo(recentSelections.IndexOf(infoB.ValueWrapper.ToString()));
                });
                return selectableMethodInfos;
            }
        }

        /// <summary>
        /// Uses the first project item for the file that is not a link; if every item is a link, or
        /// none exist, it returns false with a null namespace.
        /// </summary>
        public static bool TryGetRelativeNamespaceFromFilename(string primaryFileName, out string relativeNameSpace)
        {
            relativeNameSpace = null;
            foreach (FileProjectItem fpi in FpiUtil.FindAllFileProjectItems(primaryFileName))
            {
                if (!fpi.IsLink)
                {
                    relativeNameSpace = GetRelativeNamespaceFromFilename(fpi.Project, primaryFileName);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Combines the root namespace with the file's virtual folder, e.g. "MyProj" and
        /// "Recordings\Sub" give "MyProj\Recordings\Sub", then lets the custom tools service turn
        /// that into a namespace.
        /// </summary>
        public static string GetRelativeNamespaceFromFilename(IProject project, string primaryFileName)
        {
            string nameSpace = project.RootNamespace;
            FileProjectItem primaryFpi = project.FindFile(primaryFileName);
            if (primaryFpi != null)
                nameSpace = Path.Combine(project.RootNamespace, Path.GetDirectoryName(primaryFpi.VirtualName));

            nameSpace = CustomToolsService.FixNameSpace(project, nameSpace);
            // A null from the namespace fixer means no usable namespace, reported as
            // ArgumentOutOfRangeException.
            if (nameSpace == null)
                throw new ArgumentOutOfRangeException("A valid namespace cannot be created for this file: \n" + primaryFileName);

            return nameSpace;
        }

        /// <summary>
        /// A method is selectable when its name is not ignored and is not "init" (any case), every
        /// parameter has a supported type and is neither out nor ref, and it is accessible from the
        /// user code class; a null class skips the access check.
        /// </summary>
        internal static bool IsSelectableUserCodeMethod(RxDom.IMethod m, RxDom.IClass userCodeClass)
        {
            return (IsValidUserCodeMethod(m) && (HasValidUserCodeParams(m))
                && !string.Equals(m.Name, "init", StringComparison.OrdinalIgnoreCase) && (userCodeClass == null || m.IsAccessible(userCodeClass, true)));
        }

        internal static bool IsValidUserCodeMethod(this RxDom.IMethod method)
        {
            return method != null && !methodNameIgnoreList.Any(n => n.Equals(method.Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// An empty parameter list is valid.
        /// </summary>
        private static bool HasValidUserCodeParams(RxDom.IMethod m)
        {
            foreach (RxDom.IParameter p in m.Parameters)
            {
                if (!IsValidParameter(p))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Parameters with no return type are rejected before the supported-type check reads
        /// DotNetName.
        /// </summary>
        private static bool IsValidParameter(RxDom.IParameter p)
        {
            var doNetName = p.ReturnType;
            if (doNetName == null || !UserCodeMethodInfo.TypedArgument.IsTypeSupported(doNetName.DotNetName) || p.IsOut || p.IsRef)
                return false;
            return true;
        }

        /// <summary>
        /// Returns an empty Opt if any parameter fails the same checks used for selectability;
        /// otherwise one typed argument per parameter, in declaration order.
        /// </summary>
        internal static Opt<IList<UserCodeMethodInfo.TypedArgument>> GetValidArgsFromMethod(this RxDom.IMethod method)
        {
            List<UserCodeMethodInfo.TypedArgument> argTypes = new List<UserCodeMethodInfo.TypedArgument>(method.Parameters.Count);
            foreach (var param in method.Parameters)
            {
                if (!IsValidParameter(param))
                    return default(Opt<IList<UserCodeMethodInfo.TypedArgument>>);
                // The type name may carry the assembly full name, see GetDotNetName.
                string paramTypeDotNetName = CodeGenUtil.GetDotNetName(param.ReturnType);
                argTypes.Add(new UserCodeMethodInfo.TypedArgument(param.Name, paramTypeDotNetName));
            }
            return new Opt<IList<UserCodeMethodInfo.TypedArgument>>(argTypes);
        }

        /// <summary>
        /// Falls back to typeof(void) both when conversion fails and when it yields no Type, so
        /// callers never get null.
        /// </summary>
        internal static Type GetReturnType(this RxDom.IMethod method)
        {
            Type returnType = null;
            // The name passed in can be assembly-qualified, which lets the converter find types
            // outside the calling assembly.
            try
            {
                // return type : try to get full assembly qualified name
                returnType = ValueConverter.FromString((GetDotNetName(method.ReturnType)), typeof(Type)) as System.Type;
            }
            catch (Exception x)
            {
                LoggingService.Error("InitMethods failed to resolve type from IReturnType: " + x);
            }
            return returnType ?? typeof(void);
        }

        /// <summary>
        /// Jumps to column 0 of the line; views that are not text editor providers are ignored.
        /// </summary>
        internal static void JumpToCodeLine(IViewContent textEditorView, int regionBeginLine)
        {
            var etp = textEditorView as ITextEditorProvider;
            if (etp != null)
            {
                etp.TextEditor.JumpTo(regionBeginLine, 0);
            }
        }

        internal static ITextEditorProvider GetTextEditorFromOpenFile(string fileName)
        {
            // Calls from a worker thread are marshalled to the workbench thread by running this
            // same method there.
            if (WorkbenchSingleton.InvokeRequired)
                return WorkbenchSingleton.SafeThreadFunction(GetTextEditorFromOpenFile, fileName);

            if (!String.IsNullOrEmpty(fileName))
            {
                return FileService.GetOpenFile(fileName) as ITextEditorProvider;
            }
            return null;
        }

        internal static string GetMemberFullText(string code, RxDom.AbstractMember member)
        {
            CodeDomTextExtractor cte = new CodeDomTextExtractor();
            return cte.GetMemberFullText(code, member);
        }

        /// <summary>
        /// Gets a given code class's fully qualified name.
        /// </summary>
        internal static string GetFullyQualifiedClassName(RecordTable rt, IProject project)
        {
            // Example: namespace "MyProj.Recordings" and class "Rec1" give
            // "MyProj.Recordings.Rec1"; in a VB project with root namespace "MyProj" the result
            // becomes "MyProj.MyProj.Recordings.Rec1".
            string fqn = rt.GeneratedCodeNamespace + "." + rt.SafeGeneratedCodeClassName;

            // The compilation unit roots are named differently in C# and VB.
            // SharpDevelop, when parsing the file from within the project, wraps the VB compilation unit onto
            // the project root namespace in the class FQN.
            if (project.Language == "VBNet")
                fqn = project.RootNamespace + "." + fqn;

            return fqn;
        }

        /// <summary>
        /// Retrieves the SharpDevelop compilation unit for the given file if it's a valid parse-able file. Returns null otherwise.
        /// It's slow-ish and parse-intensive (occasionally) so cache results where applicable.
        /// </summary>
        /// <param name="codefileName">code file name to find the compilation unit</param>
        /// <param name="content">optional code content from document</param>
        internal static RxDom.ICompilationUnit GetCompilationUnit(string codefileName, string content, FileProjectItem codeFpi)
        {
            RxDom.ICompilationUnit compilationUnit = null;
            var parser = ParserService.GetParser(codefileName);
            RxDom.IProjectContent projectContent = null;

            // try to find fpi if none was provided...the CU may be different
            if (codeFpi == null)
                codeFpi = ProjectService.FindFile(codefileName);

            // No parse happens when there is no parser for the file type or the file does not
            // exist on disk; the result is then null.
            if (parser != null && File.Exists(codefileName))
            {
                // Without explicit content, the parser service's parseable content for the file is
                // used.
                if (content == null)
                    content = ParserService.GetParseableFileContent(codefileName).Text;
                // Parsing against the file's own project content gives that project's references
                // to resolve against; files outside any project fall back to the default content.
                if (codeFpi != null)
                    projectContent = ParserService.GetProjectContent(codeFpi.Project);
                if (projectContent == null)
                    projectContent = ParserService.DefaultProjectContent;
                compilationUnit = parser.Parse(projectContent, codefileName, new StringTextBuffer(content));
            }
            return compilationUnit;
        }

        /// <summary>
        /// Reads only cached parse information and never starts a parse, so the result is null
        /// until the parser service has parsed the file.
        /// </summary>
        public static RxDom.ICompilationUnit GetValidCompilationUnit(string codefileName)
        {
            RxDom.ICompilationUnit compilationUnit = null;
            var pi = ParserService.GetParseInformation(codefileName);
            if (pi != null && pi.CompilationUnit != null)
                compilationUnit = pi.CompilationUnit;
            return compilationUnit;
        }

        /// <summary>
        /// Retrieves the first class of the given repository code file.
        /// </summary>
        /// <param name="codefileName"></param>
        /// <returns></returns>
        public static RxDom.IClass GetRepositoryCodeClass(string codefileName)
        {
            // Returns null unless the file is in the project as a repository code item.
            bool isCodeFpi = FpiUtil.IsRepoCodeFpi(ProjectService.FindFile(codefileName));
            if (isCodeFpi)
                return GetFirstCodeClass(codefileName);
            return null;
        }

        /// <summary>
        /// Retrieves the user code class in the given fpi Does not guarantee full compilation unit information.
        /// </summary>
        public static RxDom.IClass GetUserCodeClass(RecordTable rt, FileProjectItem userCodeFpi, string content)
        {
            if (userCodeFpi != null && rt != null)
            {
                var fqn = GetFullyQualifiedClassName(rt, userCodeFpi.Project);
                return GetCodeClass(userCodeFpi.FileName, fqn, content);
            }
            return null;
        }

        private static IClass GetFirstCodeClass(string codefileName)
        {
            // The cached unit is tried first; only when it is missing is the file parsed again
            // from its current content.
            var cu = GetValidCompilationUnit(codefileName);
            if (cu == null) // no valid cached compilation unit...reparse it
                cu = GetCompilationUnit(codefileName, null, null);
            // Only the first class in the unit is returned, whatever its name.
            if (cu != null && cu.Classes.Count > 0)
            {
                return cu.Classes[0];
            }
            return null;
        }

        private static RxDom.IClass GetCodeClass(string codefileName, string fullyQualifiedClassName, string content)
        {
            // Null when no class name is given, no solution is open, or the file is not part of
            // it.
            var codeFpi = string.IsNullOrEmpty(fullyQualifiedClassName)
            || ProjectService.OpenSolution == null ? null : ProjectService.FindFile(codefileName);
            if (codeFpi == null)
                return null;

            RxDom.ICompilationUnit cu = null;
            ParseInformation parseInfo = null;

            // Null content means the caller wants only what the parser service already cached,
            // which can be null if the file was never parsed.
            if (content == null)
            {
                // fastest: just use cached parse info
                parseInfo = ParserService.GetParseInformation(codefileName);
            }
            else
            {
                // slower: uses cached result if no changes have occurred else performs full parse
                cu = GetCompilationUnit(codefileName, content, codeFpi);
            }
            if (parseInfo != null)
                cu = parseInfo.CompilationUnit;

            if (cu != null)
            {
                // A unit holding one partial class is taken as the user code class without
                // checking its name.
                if (cu.Classes.Count == 1 && cu.Classes[0].IsPartial)
                {
                    return cu.Classes[0];
                }

                // Otherwise an exact ordinal match on the full name wins.
                foreach (var c in cu.Classes)
                {
                    if (String.Equals(c.FullyQualifiedName,
                        fullyQualifiedClassName, StringComparison.Ordinal))
                        return c;
                }

                // Handles code whose "header" name space differs from the code top level full type name.
                // Search the additional classes for a potentially mixed up code header.
                // SD and .Net do not allow muliple top level types with the same name so we are safe to do this.
                // Any simple type naming is not compiler safe.

                string fqName = fullyQualifiedClassName.Substring(fullyQualifiedClassName.LastIndexOf('.') + 1);
                // Last resort: a partial class whose simple name matches the part after the last
                // dot, e.g. "Rec1" from "A.B.Rec1"; a name with no dot is compared whole.
                foreach (var c in cu.Classes)
                {
                    if (String.Equals(c.Name,
                        fqName, StringComparison.Ordinal) && c.IsPartial)
                        return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the full expression under the caret and resolves it; without an expression finder
        /// for the file the result is null.
        /// </summary>
        public static RxDom.ResolveResult GetResolveResultAtCaret(ITextEditor textEditor)
        {
            var textArea = (TextArea)textEditor.GetService(typeof(TextArea));
            RxDom.IExpressionFinder expressionFinder = ParserService.GetExpressionFinder(textEditor.FileName);
            var expressionResult = FindFullExpressionAtCaret(textArea, expressionFinder);
            return ResolveExpressionAtCaret(textArea, expressionResult);
        }

        /// <summary>
        /// Brings a user code method in the code file in line with a changed method info: it
        /// renames parameters whose references can be renamed safely, then rewrites the parameter
        /// list text. Returns true when something was changed and needs saving, and also when the
        /// old and new infos are equal.
        /// </summary>
        internal static bool UpdateUserCodeMethodSignature(RecordTable rt, UserCodeRecordItem.MethodChangedArgs e)
        {
            bool needsSave = false;
            UserCodeMethodInfo existingMethodInfo = e.OldMethod;
            UserCodeMethodInfo newMethodInfo = e.NewMethod;

            // A null new method info is a no-op that reports nothing to save.
            if (newMethodInfo == null)
                return false;

            // nothing to do if args not changed
            if (existingMethodInfo != null && existingMethodInfo == newMethodInfo /* == already does value equals */)
                return true;


            // Finds the code method to change; if none is found, nothing is renamed or rewritten.
            RxDom.IMethod method = GetMethodUpdateInfo(rt, newMethodInfo, existingMethodInfo);
            if (method != null && existingMethodInfo != newMethodInfo)
            {
                // Parameters are copied so positions can be paired with the new arguments by
                // index.
                List<RxDom.IParameter> parameters = new List<RxDom.IParameter>(method.Parameters);
                List<string> existingArgNames = new List<string>(parameters.Count);
                List<string> newArgNames = newMethodInfo.Arguments.Select(a => a.Name).ToList();
                parameters.ForEach(param => existingArgNames.Add(param.Name));

                // Maps each new argument name to the references of the parameter that will be
                // renamed to it.
                var workspaceDic = new Dictionary<string, List<Reference>>(StringComparer.Ordinal);
                // rename in user code class
                // invert to rename smaller subset, i.e. invalid params only
                List<UserCodeMethodInfo.TypedArgument> builder = new List<UserCodeMethodInfo.TypedArgument>();
                // j is kept after the loop so the second loop can append the existing parameters
                // that have no new counterpart.
                int j;
                // Each paired position keeps the existing parameter type but takes the new name,
                // which is the signature the code will have after renaming.
                for (j = 0; j < newMethodInfo.Arguments.Count && j < existingArgNames.Count; j++)
                {
                    string renameNewArg = newMethodInfo.Arguments[j].Name;
                    builder.Add(new UserCodeMethodInfo.TypedArgument(renameNewArg, parameters[j].ReturnType.DotNetName));

                    string renamePreviousArg = existingArgNames[j];
                    // Renames only when the new name is not already a parameter and the old name
                    // is not reused by the new list, so swaps cannot collide. Example: (a, b) to
                    // (a, c) renames b to c; (a, b) to (b, a) renames nothing.
                    if (renamePreviousArg != renameNewArg && !existingArgNames.Contains(renameNewArg) && !newArgNames.Contains(renamePreviousArg))
                    {
                        // Finds references to the parameter as a local of this method, without a
                        // progress monitor.
                        List<Reference> newReferences = RefactoringService.FindReferences(new LocalResolveResult(method, parameters[j]), (IProgressMonitor)null);
                        workspaceDic[newMethodInfo.Arguments[j].Name] = newReferences;
                    }
                }
                // Extra existing parameters beyond the new argument count keep their names and
                // types.
                for (; j < existingArgNames.Count; j++)
                {
                    builder.Add(new UserCodeMethodInfo.TypedArgument(parameters[j].Name, parameters[j].ReturnType.DotNetName));
                }
                if (workspaceDic.Count > 0)
                {
                    FindReferencesAndRenameHelper.RenameReferences(workspaceDic);
                    // Each file touched by the rename is parsed again so later lookups see the new
                    // parameter names.
                    foreach (var referenceList in workspaceDic.Values)
                        referenceList.Select(r => r.FileName).Distinct().ForEach(f => ParserService.ParseFile(f));
                    needsSave = true;
                }


                if (needsSave)
                {
                    // After renaming, the method is looked up again with an info built from the
                    // renamed parameters, so the lookup matches the code as it now is.
                    var baseMethodInfo = existingMethodInfo ?? newMethodInfo;
                    method = GetMethodUpdateInfo(rt, newMethodInfo, new UserCodeMethodInfo(baseMethodInfo.Name, baseMethodInfo.Namespace, baseMethodInfo.Classname, baseMethodInfo.ReturnType, builder));
                }

                // update user code args
                if (method != null && existingMethodInfo != newMethodInfo)
                {
                    var doc = new CodeFileWrapper(method.DeclaringType.CompilationUnit.FileName);
                    var textDoc = doc.CodeFileDocument;
                    // The span runs from column 0 of the method's first line to the end of its
                    // region; everything up to and including the first '(' is kept.
                    int offset = textDoc.PositionToOffset(method.Region.BeginLine, 0);
                    int endOffset = textDoc.PositionToOffset(method.Region.EndLine, method.Region.EndColumn);
                    string methodText = textDoc.GetText(offset, endOffset - offset);

                    // replace old method sig with new method sig
                    var sb = new StringBuilder(methodText.Substring(0, methodText.IndexOf('(') + 1));

                    // The project language of the declaring class decides the parameter syntax;
                    // anything other than "C#" is written in VB form.
                    bool isCS = ((IProject)(method.DeclaringType.CompilationUnit.ProjectContent.Project)).Language == "C#";

                    var provider = StringTools.GetCodeProvider(isCS ? Core.CodeGenLanguage.CSharp : Core.CodeGenLanguage.VBNet);

                    // Example with arguments a of type T1 and b of type T2: C# gives "(T1 a, T2
                    // b)" and VB gives "(a as T1, b as T2)".
                    for (int i = 0; i < newMethodInfo.Arguments.Count; i++)
                    {
                        // An invalid argument stops the rewrite before any text is replaced;
                        // renames done above still stand and are reported through needsSave.
                        if (!newMethodInfo.Arguments[i].IsValid)
                            return needsSave;
                        string paramName = newMethodInfo.Arguments[i].Name;
                        var paramType = RecordTableUserCodeGenerator.MakeTypeExpr(newMethodInfo.Arguments[i].Type, provider);

                        // No separator follows the last argument.
                        var comma = (i != newMethodInfo.Arguments.Count - 1) ? ", " : "";

                        if (isCS)
                            sb.AppendFormat("{0} {1}{2}", paramType, paramName, comma);
                        else
                            sb.AppendFormat("{0} as {1}{2}", paramName, paramType, comma);
                    }

                    sb.Append(')');

                    // The whole span read above is replaced by the kept prefix plus the new
                    // parameter list and closing parenthesis.
                    textDoc.Replace(offset, methodText.Length, sb.ToString());

                    // Commit writes the changed document back through the wrapper.
                    if (doc != null)
                        doc.Commit(false);
                    needsSave = true;
                }
            }
            return needsSave;
        }

        /// <summary>
        /// Called by the action list changed event handler to update user code method names and signatures
        /// before saving the code file.
        /// </summary>
        internal static void UpdateUserCodeMethodSignatures(RecordTable newRecordTable, RecordTable oldRecordTable)
        {
            // Old user code actions are matched to new ones by argument Id; without an old table
            // every action is treated as new.
            var oldActions = new List<UserCodeRecordItem>();
            if (oldRecordTable != null)
                oldActions = oldRecordTable.RecordedItems.OfType<UserCodeRecordItem>().ToList();

            foreach (var newRi in newRecordTable.RecordedItems.OfType<UserCodeRecordItem>())
            {
                if (newRi != null)
                {
                    var curIArgs = newRi as IArguments;
                    // An action with no old counterpart gets a null old method info, so only its
                    // signature is updated.
                    var oldUcri = oldActions.FirstOrDefault(oldUcri => curIArgs.Arguments.Id == ((IArguments)oldUcri).Arguments.Id);
                    var args = new UserCodeRecordItem.MethodChangedArgs(newRi.MethodInfo, oldUcri != null ? oldUcri.MethodInfo : null);
                    // Unchanged method infos are skipped.
                    if (args.NewMethod != null && args.NewMethod != args.OldMethod)
                    {
                        // A name change is handled as a rename only; the signature is not updated
                        // in the same pass.
                        if (args.OldMethod != null && args.OldMethod.Name != args.NewMethod.Name)
                        {
                            UpdateUserCodeMethodNames(newRi, args.OldMethod.Name, args.NewMethod.Name);
                        }
                        else
                        {
                            UpdateUserCodeMethodSignature(newRi.Owner, args);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames a user code method and its references when the old name exists in the user code
        /// class and the new name does not.
        /// </summary>
        public static void UpdateUserCodeMethodNames(UserCodeRecordItem ucri, string oldName, string newName)
        {
            using (var ucContext = UserCodeCacheContext.Enter(ucri.Owner.FileName))
            {
                if (ucContext != null)
                {
                    // Old and new infos share the action's current arguments, so they differ only
                    // by name.
                    var inArgs = ucri as IArguments;
                    var newMethodInfo = new UserCodeMethodInfo(newName, ucri.MethodInfo.Namespace,
                        ucri.MethodInfo.Classname, ucri.MethodInfo.ReturnType, inArgs.Arguments);
                    var existingMethodInfo = new UserCodeMethodInfo(oldName, ucri.MethodInfo.Namespace,
                        ucri.MethodInfo.Classname, ucri.MethodInfo.ReturnType, inArgs.Arguments);
                    var lookup = ucContext.GetMethodInfoIMethodLookup();
                    RxDom.IMethod method;

                    // The rename is skipped if a method with the new name already exists, if the
                    // old one cannot be found, or if it belongs to another class or carries the
                    // user code method attribute.
                    if (!lookup.TryGetValue(newMethodInfo, out method)
                        && lookup.TryGetValue(existingMethodInfo, out method)
                        && !IsMethodInheritedOrExteranl(ucContext.UserCodeClass, method))
                    {
                        FindReferencesAndRenameHelper.RenameMember(method, newName, false);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves which code method an argument change applies to, returning null when none
        /// belongs to the user code class itself.
        /// </summary>
        private static ICSharpCode.SharpDevelop.Dom.IMethod GetMethodUpdateInfo(RecordTable rt, UserCodeMethodInfo newMethodInfo, UserCodeMethodInfo existingMethodInfo)
        {
            string methodName = newMethodInfo.Name;
            RxDom.IMethod method;
            using (var ucContext = UserCodeCacheContext.Enter(rt.FileName))
            {
                // if no name change, return current method info
                List<UserCodeMethodInfo> otherMethodsWithNewName = null;
                // First choice: when the new name is known in the context and the existing info
                // maps to a method owned by the class, that existing method is returned.
                if (ucContext != null && ucContext.GetMethodInfos().TryGetValue(methodName, out otherMethodsWithNewName)
                    && existingMethodInfo != null && ucContext.GetMethodInfoIMethodLookup().TryGetValue(existingMethodInfo, out method)
                    && !IsMethodInheritedOrExteranl(ucContext.UserCodeClass, method))
                {
                    return method;
                }

                // if new method name, then find matching uc method by name and argument count
                if (otherMethodsWithNewName != null)
                {
                    // Otherwise the first owned method with the new name is taken if it is the
                    // only one with that name or its argument count matches the new info.
                    foreach (UserCodeMethodInfo umi in otherMethodsWithNewName)
                    {
                        if (ucContext.GetMethodInfoIMethodLookup().TryGetValue(umi, out method) && !IsMethodInheritedOrExteranl(ucContext.UserCodeClass, method))
                        {
                            // if there is only one method with the same name, just update the code
                            if (otherMethodsWithNewName.Count == 1 || newMethodInfo.Arguments.Count == umi.Arguments.Count)
                            {
                                return method;
                            }
                        }
                    }
                }
                return null;
            }
        }

        internal static ICSharpCode.SharpDevelop.Dom.ResolveResult ResolveExpressionAtCaret(TextArea textArea, RxDom.ExpressionResult expressionResult)
        {
            // An empty expression gives null without asking the parser service.
            if (expressionResult.Expression != null)
            {
                var sdTextEditor = textArea.GetService(typeof(ITextEditor)) as ITextEditor;
                return ParserService.Resolve(expressionResult, textArea.Caret.Line, textArea.Caret.Column, sdTextEditor.FileName, textArea.Document.Text);
            }
            return null;
        }

        internal static ICSharpCode.SharpDevelop.Dom.ExpressionResult FindFullExpressionAtCaret(TextArea textArea, RxDom.IExpressionFinder expressionFinder)
        {
            // Without an expression finder an empty expression result is returned, which the
            // resolve step turns into null.
            if (expressionFinder != null)
                return expressionFinder.FindFullExpression(textArea.Document.Text, textArea.Caret.Offset);
            return new ICSharpCode.SharpDevelop.Dom.ExpressionResult(null);
        }

        /// <summary>
        /// True when the target class has the given full name or when that name appears in its
        /// inheritance tree; comparisons are ordinal.
        /// </summary>
        internal static bool IsTargetClassOrInheritsTarget(String fullyQualifiedName, RxDom.IClass targetClass)
        {
            // if code behind is target class
            bool isTargetClass = String.Equals(targetClass.FullyQualifiedName,
                fullyQualifiedName, StringComparison.Ordinal);

            // OR is inherited from target class
            if (!isTargetClass)
            {
                isTargetClass = IsInheritedByTargetClass(fullyQualifiedName, targetClass);
            }
            return isTargetClass;
        }

        /// <summary>
        /// Walks the class's inheritance tree and stops at the first class whose full name matches
        /// ordinally.
        /// </summary>
        internal static bool IsInheritedByTargetClass(string fullyQualifiedName, RxDom.IClass c)
        {
            bool isTargetClass = false;
            foreach (RxDom.IClass refClass in c.ClassInheritanceTree)
            {
                // if class inherits from target class
                if (String.Equals(refClass.FullyQualifiedName,
                fullyQualifiedName, StringComparison.Ordinal))
                {
                    isTargetClass = true;
                    break;
                }

            }
            return isTargetClass;
        }

        /// <summary>
        /// Returns references to a class or member, or an empty list when the entity is null, of
        /// another kind, or the search is cancelled.
        /// </summary>
        internal static List<Reference> FindCodeReferences(IEntity iEntity, AsynchronousWaitDialog monitor)
        {
            var references = new List<Reference>();

            // check cancellation since otherwise IClass.FindReferences will throw task canceled exception from DefaultReferenceFinder.cs#90
            if (monitor.CancellationToken.IsCancellationRequested)
            {
                return references;
            }

            if (iEntity != null)
            {
                if (monitor.CancellationToken.IsCancellationRequested)
                {
                    return references;
                }

                // The file names of all repository code items are passed to the reference search
                // together with the monitor.
                var fpiRepoCodeFiles = FpiUtil.FindAllRepoCodeFpis();
                var repoFilenames = fpiRepoCodeFiles.ConvertAll(fpi => fpi.FileName);
                List<Reference> code = null;
                if (iEntity is RxDom.IClass)
                    code = RefactoringService.FindReferences((IClass)iEntity, monitor, repoFilenames);
                else if (iEntity is RxDom.IMember)
                    code = RefactoringService.FindReferences((IMember)iEntity, monitor, repoFilenames);
                if (code != null)
                {
                    // Results are dropped if cancellation was requested while the search ran, so a
                    // cancelled search never returns partial results.
                    if (!monitor.CancellationToken.IsCancellationRequested)
                    {
                        references.AddRange(code);
                    }
                }
            }
            return references;
        }

        /// <summary>
        /// Returns the inner XML of the summary element from the class's documentation comment, an
        /// empty string when there is none, or the raw documentation when it is not valid XML.
        /// </summary>
        internal static string GetCodeDocSummary(RxDom.IClass cls)
        {
            // Wrapping in a root element lets documentation with several top-level elements parse
            // as one XML document.
            XmlTextReader reader = new XmlTextReader(new StringReader("<docroot>" + cls.Documentation + "</docroot>"));
            string summary = string.Empty;
            try
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("summary", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // If several summary elements exist, the last one read wins.
                            summary = reader.ReadInnerXml().Trim();
                        }
                    }
                }
            }
            catch (Exception x)
            {
                // Only the message is logged; the raw text is returned so callers still have
                // something to show.
                LoggingService.Error("Invalid XML documentation: " + x.Message);

                // bad content
                return cls.Documentation;
            }
            return summary;
        }

        /// <summary>
        /// Collects, case-insensitively, the other files that hold partial parts of the file's
        /// classes or define their base classes, following base class files recursively.
        /// </summary>
        internal static IEnumerable<string> GetRelatedCompilationUnitFiles(string codeFile)
        {
            var relatedCompilationUnitFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Only cached parse information is used, so a file the parser service has not parsed
            // adds nothing.
            var parseInfo = ParserService.GetParseInformation(codeFile);
            RxDom.ICompilationUnit compilationUnit = null;
            if (parseInfo != null)
                compilationUnit = parseInfo.CompilationUnit;
            if (compilationUnit != null)
            {
                foreach (var c in compilationUnit.Classes)
                {
                    // Every part of a compound class that lives in another file is related to this
                    // one.
                    if (c.GetCompoundClass() is RxDom.CompoundClass cmpd_class)
                        foreach (var p in cmpd_class.Parts)
                        {
                            var refFileName = p.CompilationUnit.FileName;
                            if (!string.IsNullOrEmpty(refFileName) && !string.Equals(refFileName, codeFile, StringComparison.OrdinalIgnoreCase))
                            {
                                relatedCompilationUnitFiles.Add(refFileName);
                            }
                        }

                    // Base classes from other files are added, and their own related files are
                    // gathered through a recursive call.
                    foreach (var refClass in c.ClassInheritanceTree)
                    {
                        var refFileName = refClass.CompilationUnit.FileName;
                        if (!string.IsNullOrEmpty(refFileName) && !string.Equals(refFileName, codeFile, StringComparison.OrdinalIgnoreCase)
                            && refClass.FullyQualifiedName != c.FullyQualifiedName)
                        {
                            relatedCompilationUnitFiles.Add(refFileName);

                            // recursive call to get nested base classes for nested base classes
                            relatedCompilationUnitFiles.AddRange(GetRelatedCompilationUnitFiles(refFileName));
                        }
                    }
                }
            }
            return relatedCompilationUnitFiles;
        }

        internal static string GetDotNetName(RxDom.IReturnType returnType)
        {
            // get dot net name
            var refClass = returnType.GetUnderlyingClass();
            RxDom.ReflectionProjectContent prjContent = null;
            if (refClass != null)
                prjContent = refClass.ProjectContent as RxDom.ReflectionProjectContent;

            // Types from referenced assemblies get their assembly full name appended after a
            // comma, so a type converter can load them.
            if (prjContent != null && !string.IsNullOrEmpty(prjContent.AssemblyFullName))
            {
                // make fully qualified assembly name
                return returnType.DotNetName + "," + prjContent.AssemblyFullName;
            }
            else if (returnType.IsConstructedReturnType)
            {
                // Constructed types from source get the name of their unbound type.
                return (returnType.CastToConstructedReturnType().UnboundType.DotNetName);
            }

            return returnType.DotNetName;
        }

        internal static string GetAttributeName(RxDom.IAttribute attr)
        {
            // Attribute types written in source yield their internal name plus "Attribute", so
            // they can be compared with a Type.Name; resolved class types yield their name;
            // anything else yields an empty string.
            RxDom.AttributeReturnType at = attr.AttributeType as RxDom.AttributeReturnType;
            if (at != null)
            {
                return at.NameInternal + "Attribute";
            }
            else if (attr.AttributeType is RxDom.GetClassReturnType classReturnType)
            {
                return classReturnType.Name;
            }
            return string.Empty;
        }

        private static bool IsReflectionProjectRefOfSolutionProject(RxDom.ReflectionProjectContent content)
        {
            // this will match projects added to the solution by path match always, and
            // projects added via file reference but not from target runtime load directory
            // this avoids trying to create guis such as record libs in the wrong target framework (3 vs 3.5)

            var asmName = content.AssemblyName;
            // Both the assembly name and the output directory must match a solution project; the
            // directory comparison ignores case.
            var asmDir = Path.GetDirectoryName(content.RealAssemblyLocation);
            return ProjectService.OpenSolution.Projects.Any(p => p.AssemblyName == asmName
                && asmDir.Equals(Path.GetDirectoryName(p.OutputAssemblyFullPath), StringComparison.InvariantCultureIgnoreCase));
        }

        private static bool IsAttributeOfType(RxDom.IAttribute classAttribute, string attributeName)
        {
            // Compares the resolved attribute name exactly, case included.
            var attrName = CodeGenUtil.GetAttributeName(classAttribute);
            return attrName == attributeName;
        }
    }
}
