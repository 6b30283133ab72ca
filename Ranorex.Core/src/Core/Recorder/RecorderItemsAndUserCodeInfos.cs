using System;
using System.Linq;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Wraps a repository entry for display in the recorder.
    /// </summary>
    public class RepositoryItemInfo
    {
        private readonly Ranorex.Core.Repository.RepositoryEntry entry;
        private readonly bool isMissing;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Ranorex.Core.Recorder.RepositoryItemInfo"/> class.
        /// </summary>
        /// <param name="entry">Repository entry to create this itemInfo from.</param>
        /// <param name="isMissing">True if entry is not part of repository anymore.</param>
        public RepositoryItemInfo(Ranorex.Core.Repository.RepositoryEntry entry, bool isMissing = false)
        {
            this.isMissing = isMissing;
            this.entry = entry;
        }

        /// <summary>
        /// Gets the repository entry.
        /// </summary>
        public Ranorex.Core.Repository.RepositoryEntry Entry { get { return entry; } }

        /// <summary>
        /// Gets the string representation of this instance
        /// </summary>
        /// <returns> String representation of the instance</returns>
        public override string ToString()
        {
            if (entry == null) {
                if (!isMissing)
                    return "(No item)";
                return "(Item not found)";
            };
            return entry.Name;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            return typeof(Ranorex.Core.Repository.RepositoryEntry).GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current instance.
        /// </summary>
        /// <param name="obj">Object to check whether equal or not</param>
        /// <returns>True if equals the current instance, otherwise false</returns>
        public override bool Equals(object obj)
        {
            var rhs = obj as RepositoryItemInfo;
            if (rhs == null)
                return false;
            Ranorex.Core.Repository.RepositoryEntry otherEntry = rhs.entry;
            if (object.ReferenceEquals(entry, otherEntry) && isMissing == rhs.isMissing)
                return true;
            if (entry == null || otherEntry == null)
                return false;

            // Compare by ID
            return entry.Id == otherEntry.Id;
        }
    }
}

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// A <see cref="T:Ranorex.Core.Recorder.RunApplicationRecordItem"/> represents a standard action with an external application.
    /// </summary>
    public class RunApplicationRecordItem : DelayRecordItem, IRecordItem, Ranorex.Core.Validation.IValidationResultProvider, IReturnVariable
    {
        /// <summary>
        /// Constant string for 'File name' target.
        /// </summary>
        /// <remarks>The 'File name' target is the path and name of the application.</remarks>
        public const string FileNameTarget = "FileName";
        /// <summary>
        /// Constant string for 'Working directory' target.
        /// </summary>
        /// <remarks>The 'Working directory' target is the working directory of the application</remarks>
        public const string WorkingDirectoryTarget = "WorkingDirectory";
        /// <summary>
        /// Constant string for 'Arguments' target.
        /// </summary>
        /// <remarks>The 'Arguments' target are the arguments passed to the application.</remarks>
        public const string ArgumentsTarget = "Arguments";
        internal const string RunFlagsTarget = "RunFlags";
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private static readonly string FileFilter = "Executable Files|*.exe;*.bat;*.cmd;*.jar|All Files|*.*";

        internal const string Tag = "runapprecorditem";

        private const string returnValueTarget = "ReturnVariable";

        private string fileName;
        private string workingDirectory;
        private string arguments;
        private bool maximized;
        private const string FileNameFieldName = "filename";
        private const string ArgsFieldName = "args";
        private const string WorkingDirFieldName = "workingdir";
        private const string MaximizedFieldName = "maximized";
        private const string RunFlagsFieldName = "runflags";

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Ranorex.Core.Recorder.RunApplicationRecordItem"/> class.
        /// </summary>
        /// <param name="duration">Duration</param>
        /// <param name="fileName">File name</param>
        /// <param name="workingDirectory">Working directory</param>
        /// <param name="arguments">Arguments</param>
        /// <param name="maximized">Maximized</param>
        /// <param name="comment">Comment</param>
        /// <param name="owner">Owner</param>
        public RunApplicationRecordItem(Ranorex.Duration duration, string fileName, string workingDirectory, string arguments, bool maximized, string comment, RecordTable owner) : base(duration, comment, owner)
        {
            Initialize(fileName, workingDirectory, arguments, maximized, Ranorex.RunAppFlags.None);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Ranorex.Core.Recorder.RunApplicationRecordItem"/> class
        /// with parameters from an XmlNode describing this instance
        /// </summary>
        /// <param name="node">XmlNode this item should be create from</param>
        /// <param name="owner">Owner</param>
        internal RunApplicationRecordItem(Ranorex.Libs.Xml.XmlNode node, RecordTable owner) : base(node, owner)
        {
            Initialize(node.Child(FileNameFieldName).InnerText, node.HasChild(WorkingDirFieldName) ? node.Child(WorkingDirFieldName).InnerText : null,
                       node.Child(ArgsFieldName).InnerText, node.Get<bool>(MaximizedFieldName, false), node.Get<Ranorex.RunAppFlags>(RunFlagsFieldName, Ranorex.RunAppFlags.None));
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Ranorex.Core.Recorder.RunApplicationRecordItem"/> class.
        /// </summary>
        /// <param name="runApplicationRecordItem">Other <see cref="T:Ranorex.Core.Recorder.RunApplicationRecordItem"/> instance to initialize to.</param>
        protected RunApplicationRecordItem(RunApplicationRecordItem runApplicationRecordItem) : base(runApplicationRecordItem)
        {
            Initialize(runApplicationRecordItem.fileName, runApplicationRecordItem.workingDirectory, runApplicationRecordItem.arguments,
                       runApplicationRecordItem.maximized, runApplicationRecordItem.RunFlags);
        }

        /// <summary>
        /// Gets and sets the FileName
        /// </summary>
        [System.ComponentModel.DisplayName("File name")]
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// Gets and sets the WorkingDirectory
        /// </summary>
        [System.ComponentModel.DisplayName("Working directory")]
        public string WorkingDirectory
        {
            get
            {
                return workingDirectory ?? string.Empty;
            }
            set
            {
                workingDirectory = value;
            }
        }

        /// <summary>
        /// Gets and sets the Arguments
        /// </summary>
        public string Arguments
        {
            get
            {
                return arguments;
            }
            set
            {
                arguments = value;
            }
        }

        /// <summary>
        /// Gets and sets if the application should be maximized
        /// </summary>
        [System.ComponentModel.DisplayName("Run maximized")]
        public bool Maximized
        {
            get
            {
                return maximized;
            }
            set
            {
                maximized = value;
            }
        }

        /// <summary>
        /// The name for displaying the action in the Recorder.
        /// </summary>
        /// <returns>The display name of the action</returns>
        [System.ComponentModel.Browsable(false)]
        public override string DisplayName
        {
            get
            {
                return "Run application";
            }
        }

        /// <summary>
        /// Advanced run app control flags
        /// </summary>
        [System.ComponentModel.DisplayName("Run flags")]
        [System.ComponentModel.Description("Advanced run app control flags. Can be combined via comma e.g. 'Flag1,Flag2'.")]
        public Ranorex.RunAppFlags RunFlags { get; set; }

        public override Ranorex.Libs.Xml.XmlNode CreateXmlNode(Ranorex.Libs.Xml.XmlNode parent, bool withBlobs)
        {
            var element = base.CreateXmlNode(parent, withBlobs);
            element.Name = Tag;
            element.AddElementChildWithText(FileNameFieldName, fileName);
            if (!string.IsNullOrEmpty(workingDirectory))
                element.AddElementChildWithText(WorkingDirFieldName, workingDirectory);
            element.AddElementChildWithText(ArgsFieldName, arguments);
            element[MaximizedFieldName] = ValueConverter.ToString(maximized);
            if (RunFlags != Ranorex.RunAppFlags.None)
                element[RunFlagsFieldName] = ValueConverter.ToString(RunFlags);
            return element;
        }

        /// <summary>
        /// Returns a string representation of this instance
        /// </summary>
        /// <returns>The string representation</returns>
        public override string ToString()
        {
            return string.Format("(RunApplication) FileName:{0} WorkingDir:{1} Args: {2} Max: {3}",
                                 fileName, workingDirectory, arguments, maximized);
        }

        public override RecordItem Clone()
        {
            return new RunApplicationRecordItem(this);
        }

        public override string GetDefaultMessage()
        {
            string fileNameStr = StringTools.MakeConstantOrVarExpr(this, FileNameTarget,
                                                                   "with file name from variable ${0}",
                                                                   "'" + FileName + "'");
            string argumentsStr = StringTools.MakeConstantOrVarExpr(this, ArgumentsTarget, "from variable ${0}",
                                                                    "'" + Arguments + "'");
            System.Text.StringBuilder sb = new System.Text.StringBuilder(GetCommentPrefixLine());
            sb.Append("Run application ").Append(fileNameStr)
                .Append(argumentsStr.Length > 2 ? " with arguments " + argumentsStr : String.Empty)
                .Append(" in ").Append(maximized ? MaximizedFieldName : "normal").Append(" mode.");

            var returnValueVarName = GetBoundVariableName(returnValueTarget)?.ToString();
            if (!string.IsNullOrEmpty(returnValueVarName))
                sb.Append(" Return value bound to $").Append(returnValueVarName).Append(".");

            return sb.ToString();
        }
        /// <summary>
        /// All observable properties will be added by their name to the received
        /// <see cref="System.Collections.Generic.IList{T}"/>
        /// </summary>
        /// <param name="targets">A <see cref="System.Collections.Generic.IList{T}"/> that contains
        /// the names of all observable properties.</param>
        /// <remarks>Should be overwritten by derived classes to add their
        /// observable properties.</remarks>
        public override void GetBindableTargetNames(System.Collections.Generic.IList<string> targets)
        {
            targets.Add(FileNameTarget);
            targets.Add(WorkingDirectoryTarget);
            targets.Add(ArgumentsTarget);
            targets.Add(returnValueTarget);
            targets.Add(RunFlagsTarget);
        }

        public override Ranorex.Core.Validation.IValidationResult Validate()
        {
            Ranorex.Core.Validation.ValidationResult vr = new Ranorex.Core.Validation.ValidationResult();
            if (Enabled) {
                string fn = ""; Ranorex.Core.Validation.MessageLevel ml; string msg = null;
                if (IsBound(FileNameTarget)) {
                    ml = Ranorex.Core.Validation.MessageLevel.Warning;
                    msg = "The default value of the variable bound to 'File name' is empty";
                    fn = GetBoundVariableDefaultValue(FileNameTarget);
                } else {
                    ml = Ranorex.Core.Validation.MessageLevel.Error;
                    msg = "File name must not be empty";
                    fn = FileName;
                }
                if (string.IsNullOrEmpty(fn) || string.IsNullOrEmpty(fn.Trim()))
                    AppendValidationMessage(vr, ml, msg,
                                            "Provide a valid file name to run");
                var boundRetVar = GetBoundVariableName(returnValueTarget);
                if (boundRetVar != null) {
                    if (!Owner.VariableStore.ContainsVariable(boundRetVar)) {
                        msg = "The selected 'Return Value Variable' is missing";
                        AppendValidationMessage(vr, Ranorex.Core.Validation.MessageLevel.Error, msg,
                                                "Select a variable or (Unbound)");
                    }
                }
            }
            return vr;
        }

        public override bool RenameVariableInBindings(CaseInsensitiveString oldName, CaseInsensitiveString newName)
        {
            return RecordItemIArgumentsBindingHelper.RenameReturnValue(this, oldName, newName) || base.RenameVariableInBindings(oldName, newName);
        }

        public override System.Collections.Generic.ICollection<CaseInsensitiveString> GetBoundVariableNames()
        {
            return RecordItemIArgumentsBindingHelper.GetBoundReturnVariable(this).Union(base.GetBoundVariableNames()).ToArray();
        }

        /// <summary>
        /// Internal method for getting all properties which have influence on the 'changed' state of the record item.
        /// </summary>
        /// <returns>A combined hash value for identifying the current state</returns>
        internal override Ranorex.Libs.LongHash AppendChangeStateHash(Ranorex.Libs.LongHash hash)
        {
            var res = base.AppendChangeStateHash(hash);
            res = res.Add(FileName).Add(WorkingDirectory).Add(Arguments)
                .Add(Maximized).Add(RunFlags);
            return res;
        }

        /// <summary>
        /// Sets the working directory according to the filename.
        /// </summary>
        internal void SetWorkingDirFromFileName()
        {
            try {
                WorkingDirectory = System.IO.Path.GetDirectoryName(FileName);
            } catch (System.Exception ex) {
                logger.Warn(() => {
                    return "Failed to get directory part of path '" + FileName + ". " + ex;
                });
            }
        }

        private void Initialize(string fileName, string workingDirectory, string arguments, bool maximized,
                                Ranorex.RunAppFlags runFlags)
        {
            this.fileName = fileName;
            this.workingDirectory = workingDirectory;
            this.arguments = arguments;
            this.maximized = maximized;
            RunFlags = runFlags;
        }

        #region IRecordItem Members

        GeneratedLinesResult IRecordItem.BuildRecordItemLines(
            System.Collections.Generic.List<string[]> itemLines, CodeGenLanguage language,
            ICodeGenerationUtils utils)
        {
            utils.AddReportLine(this, itemLines, StringTools.MakeStringLiteral("Application", language), null);
            string fileNameStr = ExpressionGenerator.MakeConstantOrVarExpr(this, FileNameTarget,
                                                                           StringTools.MakeStringLiteral(FileName, language));
            string workDirStr = ExpressionGenerator.MakeConstantOrVarExpr(this, WorkingDirectoryTarget,
                                                                          StringTools.MakeStringLiteral(
                                                                              WorkingDirectory, language));
            string argsStr = ExpressionGenerator.MakeConstantOrVarExpr(this, ArgumentsTarget,
                                                                       StringTools.MakeStringLiteral(Arguments, language));
            string maxStr = StringTools.MakeBoolLiteral(Maximized, language);
            bool isManualPossible;
            var runFlagsStr = utils.MakeConstantOrVarEnumExpr(this, RunFlagsTarget, RunFlags, language, out isManualPossible);
            if (isManualPossible && RunFlags == Ranorex.RunAppFlags.None)
                runFlagsStr = null; // don't write any flags at all here
            string args = ExpressionGenerator.MakeArgumentsExpr(fileNameStr, argsStr, workDirStr, maxStr, runFlagsStr);
            var returnVar = ExpressionGenerator.MakeVarReturnExpr(ref args, this);
            itemLines.Add(new string[]  { returnVar + "Host.Local", "RunApplication", args});
            return GeneratedLinesResult.ManualGeneratedCodeLines(false);
        }

        System.Windows.Forms.Control IRecordItem.CreateEditorControl(string fieldName, System.Windows.Forms.ListViewItem.ListViewSubItem subItem,
                                                            IEditorControlFactory controlFactory,
                                                            out bool isDefaultControl, ExtendedCreateControlArgs args)
        {
            isDefaultControl = false;
            switch (fieldName)
                {
                    case FileNameFieldName:
                        isDefaultControl = true;
                        var boundVarName = GetBoundVariableName(FileNameTarget);
                        return controlFactory.CreateCustomEditComboBox(FileName, boundVarName, subItem.Bounds, true, null,
                                                                       delegate(object s,
                                                                                System.EventArgs e)
                                                                       {
                                                                           args.OnFileComboClick(s, FileFilter);
                                                                           SetWorkingDirFromFileName();
                                                                           args.UpdateAllRecorderItems();
                                                                       });
                    case ArgsFieldName:
                        boundVarName = GetBoundVariableName(ArgumentsTarget);
                        return controlFactory.CreateEditComboBox(Arguments, boundVarName, subItem.Bounds);
                    case WorkingDirFieldName:
                        boundVarName = GetBoundVariableName(WorkingDirectoryTarget);
                        return controlFactory.CreateEditComboBox(WorkingDirectory, boundVarName, subItem.Bounds);
            }

            return null;
        }

        RecordItemCells IRecordItem.FillRecordItem(System.Windows.Forms.ListViewItem owner, System.Drawing.Color variableColor)
        {
            var freeCell0 = RecordItemHelpers.CreateSubItem(owner, FileNameFieldName, FileName, FileNameTarget, this, variableColor);
            var freeCell1 = RecordItemHelpers.CreateSubItem(owner, ArgsFieldName, Arguments, ArgumentsTarget, this, variableColor);
            var freeCell2 = RecordItemHelpers.CreateSubItem(owner, WorkingDirFieldName, WorkingDirectory, WorkingDirectoryTarget,
                                                            this, variableColor);
            return new RecordItemCells(){FreeCell0 = freeCell0, FreeCell1 = freeCell1, FreeCell2 = freeCell2};
        }

        bool IRecordItem.UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem,
                                                       CaseInsensitiveString selectedVariable)
        {
            switch (fieldName)
                {
                    case FileNameFieldName:
                        RecordItemHelpers.UpdateRecordItemProperty<RunApplicationRecordItem, string>(this, editorText, FileNameTarget, selectedVariable,
                                                                                                     delegate(RunApplicationRecordItem o, string v) { o.FileName = v; });
                        break;
                    case ArgsFieldName:
                        RecordItemHelpers.UpdateRecordItemProperty<RunApplicationRecordItem, string>(this, editorText, ArgumentsTarget, selectedVariable,
                                                                                                     delegate(RunApplicationRecordItem o, string v) { o.Arguments = v; });
                        break;
                    case WorkingDirFieldName:
                        RecordItemHelpers.UpdateRecordItemProperty<RunApplicationRecordItem, string>(this, editorText, WorkingDirectoryTarget, selectedVariable,
                                                                                                     delegate(RunApplicationRecordItem o, string v) { o.WorkingDirectory = v; });
                        break;
                    default:
                        return false;
                }
            return true;
        }

        Ranorex.Core.Controls.ColumnHeaders IRecordItem.GetColumnHeaders()
        {
            return new Ranorex.Core.Controls.ColumnHeaders("File name", "Arguments", "Working directory");
        }
        #endregion

        #region IReturnVariable Members

        string IReturnVariable.ReturnValueTarget
        {
            get { return returnValueTarget; }
        }

        Type IReturnVariable.ReturnType
        {
            get { return typeof(int); }
        }

        CaseInsensitiveString IReturnVariable.ReturnVariable
        {
            get { return GetBoundVariableName(returnValueTarget) ?? string.Empty; }
            set { Bind(returnValueTarget, value); }
        }
        #endregion
    }
}

namespace Ranorex.Core.Recorder
{
    public class SeparatorRecordItem : global::Ranorex.Core.Recorder.RecordItem
    {
        public SeparatorRecordItem(string comment, global::Ranorex.Core.Recorder.RecordTable owner) : base(comment, owner)
        {
        }

        public SeparatorRecordItem(global::Ranorex.Libs.Xml.XmlNode node, global::Ranorex.Core.Recorder.RecordTable owner) : base(node, owner)
        {
        }

        protected SeparatorRecordItem(SeparatorRecordItem item) : base(item)
        {
        }

        public override string DisplayName { get { return string.Empty; } }

        [System.ComponentModel.Browsable(false)]
        public bool Optional { get { return false; } set { } }

        [System.ComponentModel.DisplayName("Text")]
        [System.ComponentModel.Editor(typeof(System.Drawing.Design.UITypeEditor),
                                      typeof(System.Drawing.Design.UITypeEditor))]
        public string Comment { get { return base.Comment; } set { base.Comment = value; } }

        public override void GetBindableTargetNames(System.Collections.Generic.IList<string> targets)
        {
        }

        public override global::Ranorex.Core.Recorder.RecordItem Clone()
        {
            return new SeparatorRecordItem(this);
        }

        public override global::Ranorex.Libs.Xml.XmlNode CreateXmlNode(global::Ranorex.Libs.Xml.XmlNode parent, bool withBlobs)
        {
            var node = base.CreateXmlNode(parent, withBlobs);
            node.Name = "separatoritem";
            return node;
        }

        public override global::Ranorex.Core.Validation.IValidationResult Validate()
        {
            return global::Ranorex.Core.Validation.ValidationResult.NoValidationErrors;
        }

        internal override global::Ranorex.Libs.LongHash AppendChangeStateHash(global::Ranorex.Libs.LongHash hash)
        {
            return base.AppendChangeStateHash(hash).Add("SeparatorRecordItem");
        }
    }
}

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Describes a class definition in a <see cref="RecordTable"/>.
    /// </summary>
    public sealed class UserCodeClassInfo : System.IEquatable<UserCodeClassInfo>
    {
        /// <summary>Creates a new instance of type <see cref="UserCodeClassInfo"/>.</summary>
        /// <param name="classname">Name of the class.</param>
        /// <param name="documentation">Documentation of the class.</param>
        /// <exception cref="System.ArgumentNullException">`classname` is `null`.</exception>
        public UserCodeClassInfo(string classname, string documentation)
        {
            classname.CheckNotNull(nameof(classname));
            Classname = classname;
            Documentation = documentation ?? "";
        }

        /// <summary>Documentation of the class.</summary>
        public string Documentation { get; }

        /// <summary>Name of the class.</summary>
        public string Classname { get; }

        /// <summary>
        /// Indicates whether the values of two <see cref="UserCodeClassInfo"/>s are equal.
        /// </summary>
        /// <param name="other">The value to compare with this object.</param>
        public bool Equals(UserCodeClassInfo other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Equals(Classname, other.Classname);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UserCodeClassInfo);
        }

        public override int GetHashCode()
        {
            return Classname.GetHashCode();
        }

        public static bool operator ==(UserCodeClassInfo left, UserCodeClassInfo right)
        {
            return object.Equals(left, right);
        }
         public static bool operator !=(UserCodeClassInfo left, UserCodeClassInfo right)
        {
            return !object.Equals(left, right);
        }
    }
}
namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Stores the information about a user method already defined
    /// in the test suite. 
    /// </summary>
    public class UserCodeMethodInfo : System.IComparable<UserCodeMethodInfo>
    {
        internal static readonly System.Collections.Generic.IDictionary<string, System.Type> supportedTypes;

        internal System.Lazy<string> ClassDocumentationLazy { get; set; } = new System.Lazy<string>(() => string.Empty);
        internal System.Lazy<string> DocumentationLazy { get; set; } = new System.Lazy<string>(() => string.Empty);

        private StandardValueWrapper standardValueWrapper;
        private string infoString;
        private int hashCode;

        /// <summary>
        /// Initializes the <see cref="UserCodeMethodInfo"/> class.
        /// </summary>
        static UserCodeMethodInfo()
        {
            supportedTypes = new Ranorex.Libs.ReadOnlyDictionaryWrapper<string, System.Type>
                (
                    new System.Collections.Generic.Dictionary<string, System.Type>(Ranorex.Core.Recorder.RecordTable.SupportedInvokeArgumentTypes)
                        {
                            [typeof (Ranorex.Adapter).FullName] = typeof (Ranorex.Adapter),
                            [typeof (Ranorex.Core.Repository.RepoItemInfo).FullName] = typeof (Ranorex.Core.Repository.RepoItemInfo)
                        }
                );
        }

        /// <summary>
        /// Initializes a new instance of <see cref="UserCodeMethodInfo"/>.
        /// </summary>
        /// <param name="name">The name of the user method.</param>
        /// <param name="namespace">The namespace of the user method.</param>
        /// <param name="className">The class name of the user method.</param>
        /// <param name="returnType">The return type of the user method.</param>
        /// <param name="arguments">The arguments.</param>
        public UserCodeMethodInfo(string name, string @namespace, string className, Type returnType, System.Collections.Generic.IList<Argument> arguments)
        {
            var typedArgs = new System.Collections.Generic.List<TypedArgument>(arguments.Count);
            foreach (var arg in arguments)
                typedArgs.Add(new TypedArgument(arg.Name, arg.ValueType == null ? string.Empty : arg.ValueType.FullName));

            Init(name, @namespace, className, returnType, typedArgs);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="UserCodeMethodInfo"/>.
        /// </summary>
        /// <param name="name">The name of the user method.</param>
        /// <param name="namespace">The namespace of the user method.</param>
        /// <param name="className">The class name of the user method.</param>
        /// <param name="returnType">The return type of the user method.</param>
        /// <param name="typedArguments">The typed arguments.</param>
        public UserCodeMethodInfo(string name, string @namespace, string className, Type returnType, System.Collections.Generic.IList<TypedArgument> typedArguments)
        {
            Init(name, @namespace, className, returnType, typedArguments);
        }

        /// <summary>
        /// If specified, the user method info indicates a method that is declared in the parent class.
        /// </summary>
        public bool IsInherited { get; set; }

        public bool IsSelectedFromLibrary { get; set; }

	    /// <summary>
        /// If specified, the user method info indicates a method that is declared in an external class or a dll.
        /// </summary>
        public bool IsExternalTestMethod { get; set; }

        /// <summary>
        /// The arguments of the user method.
        /// </summary>
        public System.Collections.Generic.IList<TypedArgument> Arguments { get; private set; }

        /// <summary>
        /// The name of the user method.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The namespace of the user method.
        /// </summary>
        public string Namespace { get; private set; }

        /// <summary>
        /// The <see cref="StandardValueWrapper"/> that contains a standard
        /// formatted value of this instance. 
        /// </summary>
        /// <seealso cref="StandardValueWrapper"/>
        public StandardValueWrapper ValueWrapper
        {
            get
            {
                if (standardValueWrapper == null)
                    standardValueWrapper = new StandardValueWrapper(this);
                return standardValueWrapper;
            }
        }

        /// <summary>
        /// The return type of the user method.
        /// </summary>
        public Type ReturnType { get; private set; }

        /// <summary>
        /// The class name of the user method.
        /// </summary>
        public string Classname { get; private set; }

        /// <summary>
        /// The class documentation of the user method.
        /// </summary>
        public string ClassDocumentation { get { return ClassDocumentationLazy.Value; } set { ClassDocumentationLazy = new System.Lazy<string>(() => value); } }

        /// <summary>
        /// The documentation of the user method.
        /// </summary>
        public string Documentation { get { return DocumentationLazy.Value; } set { DocumentationLazy = new System.Lazy<string>(() => value); } }

        internal static System.Collections.Generic.IDictionary<string, System.Type> SupportedTypes
        {
            get { return supportedTypes; }
        }


        /// <summary>
        /// Indicates whether the specified <see cref="UserCodeMethodInfo"/>
        /// instances are the same or not.
        /// </summary>
        /// <param name="x">The first instance.</param>
        /// <param name="y">The second instance.</param>
        /// <returns><b>True</b> if <paramref name="x"/> and <paramref name="y"/> are the same, otherwise <b>false</b>.</returns>
        public static bool operator ==(UserCodeMethodInfo x, UserCodeMethodInfo y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x is null)
                return false;
            if (y is null)
                return false;
            return x.Equals(y);
        }

        /// <summary>
        /// Indicates whether the specified <see cref="UserCodeMethodInfo"/>
        /// instances are the same or not.
        /// </summary>
        /// <param name="x">The first instance.</param>
        /// <param name="y">The second instance.</param>
        /// <returns><b>True</b> if <paramref name="x"/> and <paramref name="y"/> are not the same, otherwise <b>false</b>.</returns>
        public static bool operator !=(UserCodeMethodInfo x, UserCodeMethodInfo y)
        {
            return !(x == y);
        }

        /// <summary>Returns a string that represents the current object.</summary>
        public override string ToString()
        {
            return infoString;
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return ToString() == obj.ToString();
        }

        /// <summary>Serves as a hash function for a particular type.</summary>
        public override int GetHashCode()
        {
            return hashCode;
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates
        /// whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        public int CompareTo(UserCodeMethodInfo other)
        {
            return string.Compare(ToString(), other != null ? other.ToString() : null, StringComparison.Ordinal);
        }

        #region private

        private void Init(string name, string @namespace, string className, Type returnType, System.Collections.Generic.IList<TypedArgument> typedArguments)
        {
            IsInherited = false;
            Arguments = new Ranorex.Libs.ReadOnlyListWrapper<TypedArgument>(typedArguments);
            Name = name;
            Namespace = @namespace;
            Classname = className;
            ReturnType = returnType;
            InitInfoString();
            hashCode = ToString().GetHashCode();
        }

        private void InitInfoString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(ReturnType);
            sb.Append(' ');
            FullName = $"{Namespace}.{Classname}.{Name}";
            sb.Append(FullName);
            sb.Append('(');
            foreach (var arg in Arguments)
                sb.Append(arg + ", ");
            if (Arguments.Count > 0)
                sb.Length -= 2;
            sb.Append(')');
            infoString = sb.ToString();
        }

        internal string FullName { get; set; }

        internal string RelativeNameSpace { get; set; }
        
        internal string RelativeFullName => $"{RelativeNameSpace}.{Classname}.{Name}".TrimStart('.');
        #endregion

        /// <summary>
        /// Represents an argument.
        /// </summary>
        public class TypedArgument
        {
            private readonly Type argType;
            private readonly int hashCode;
            private readonly string stringVal;

            /// <summary>
            /// Initializes a new instance of <see cref="TypedArgument"/>.
            /// </summary>
            /// <param name="argName">Name of the argument.</param>
            /// <param name="argType">Type of the argument.</param>
            public TypedArgument(string argName, Type argType)
            {
                if (string.IsNullOrEmpty(argName))
                    throw new ArgumentNullException(nameof(argName));
                if (argType is null)
                    throw new ArgumentNullException(nameof(argType));
                IsValid = TryGetValidType(argType.FullName, out this.argType);
                Name = argName;
                this.argType = argType;
                hashCode = InitHashCode(argName, argType, out stringVal);
            }

            /// <summary>
            /// Initializes a new instance of <see cref="TypedArgument"/>.
            /// </summary>
            /// <param name="argName">Name of the argument.</param>
            /// <param name="typeName">Name of the type of the argument.</param>
            public TypedArgument(string argName, string typeName)
            {
                if (string.IsNullOrEmpty(argName))
                    throw new ArgumentNullException(nameof(argName));
                if (typeName is null)
                    throw new ArgumentNullException(nameof(typeName));
                Name = argName;
                IsValid = TryGetValidType(typeName, out this.argType);
                hashCode = InitHashCode(argName, argType, out stringVal);
            }

            /// <summary>
            /// Indicates whether the base type of this instance is derived from <see cref="Ranorex.Adapter"/>
            /// or <see cref="Ranorex.Core.Repository.RepoItemInfo"/>.
            /// </summary>
            public bool IsValueTypeOfRepoEntry
            {
                get { return typeof(Ranorex.Adapter).IsAssignableFrom(argType) || typeof(Ranorex.Core.Repository.RepoItemInfo).IsAssignableFrom(argType); }
            }

            /// <summary>
            /// Indicates whether the argument type is supported or not.
            /// </summary>
            public bool IsValid { get; }

            /// <summary>
            /// Name of the argument.
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// Type of the argument.
            /// </summary>
            public Type Type { get { return argType; } }

            /// <summary>
            /// Determines whether the specified type is supported by a user method.
            /// </summary>
            /// <param name="type">The type to check.</param>
            /// <returns><b>True</b> if the type is supported, otherwise <b>false</b>.</returns>
            public static bool IsTypeSupported(Type type)
            {
                if (type is null)
                    return false;
                return supportedTypes.ContainsKey(type.FullName);
            }

            /// <summary>
            /// Determines whether the specified type is supported by a user method.
            /// </summary>
            /// <param name="typeName">The name of the type to check.</param>
            /// <returns><b>True</b> if the type is supported, otherwise <b>false</b>.</returns>
            public static bool IsTypeSupported(string typeName)
            {
                if (typeName is null)
                    throw new ArgumentNullException(nameof(typeName));
                Type tmp;
                return TryGetValidType(typeName, out tmp);
            }

            /// <summary>Determines whether the specified object is equal to the current object.</summary>
            /// <param name="obj">The object to compare with the current object. </param>
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;
                return stringVal == obj.ToString();
            }

            /// <summary>Serves as a hash function for a particular type.</summary>
            public override int GetHashCode()
            {
                return hashCode;
            }

            /// <summary>Returns a string that represents the current object.</summary>
            public override string ToString()
            {
                return stringVal;
            }

            private static int InitHashCode(string argName, Type argType, out string stringVal)
            {
                stringVal = (argType is null ? "?" : argType.FullName) + " " + argName;
                return stringVal.GetHashCode();
            }

            private static bool TryGetValidType(string typeName, out Type type)
            {
                if (typeName is null)
                    throw new ArgumentNullException(nameof(typeName));
                var isValid = supportedTypes.TryGetValue(typeName, out type);
                if (!isValid)
                {
                    try
                    {
                        type = ValueConverter.FromString(typeName, typeof(Type)) as Type;
                        if (type != null)
                            isValid = supportedTypes.TryGetValue(type.FullName, out type);
                    }
                    catch (Exception) {}
                }
                return isValid;
            }
        }

        /// <summary>
        /// Contains a standard format of a <see cref="UserCodeMethodInfo"/>.
        /// </summary>
        public class StandardValueWrapper
        {
            private readonly string stringValue;
            /// <summary>
            /// Initializes a new instance of <see cref="StandardValueWrapper"/>.
            /// </summary>
            /// <param name="wrappedInfo">The <see cref="UserCodeMethodInfo"/> to wrap.</param>
            public StandardValueWrapper(UserCodeMethodInfo wrappedInfo)
            {
                if (wrappedInfo is null)
                    throw new ArgumentException(nameof(wrappedInfo));
                WrappedInfo = wrappedInfo;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append('(');
                foreach(TypedArgument arg in wrappedInfo.Arguments)
                    sb.Append($"{(arg.Type?.Name ?? "?")} {arg.Name}, ");
                if (wrappedInfo.Arguments.Count > 0)
                    sb.Length -= 2;
                sb.Append(')');
                ShortString = wrappedInfo.Name + sb.ToString();
                stringValue = wrappedInfo.FullName + sb.ToString();
            }

            /// <summary>
            /// The short string that uses the name of the user method and not its path.
            /// </summary>
            public string ShortString { get; }

            /// <summary>
            /// The name of the user method.
            /// </summary>
            public string Name { get { return WrappedInfo.Name; } }

            /// <summary>
            /// The <see cref="UserCodeMethodInfo"/> instance that is wrapped.
            /// </summary>
            public UserCodeMethodInfo WrappedInfo { get; }

            /// <summary>Returns a string that represents the current object.</summary>
            public override string ToString()
            {
                return stringValue;
            }
        }
    }
}
