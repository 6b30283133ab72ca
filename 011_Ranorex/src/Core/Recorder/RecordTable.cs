using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ranorex.Core.Data;
using Ranorex.Core.Path;
using Ranorex.Core.Repository;
using Ranorex.Core.Validation;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// A recording module: the recorded actions, the repository they act on, the module
    /// variables and the settings used to generate and replay its code.
    /// </summary>
    public class RecordTable : IVariableBindingContainer
    {
        /// <summary>Name of the root element of a recording file.</summary>
        public const string XmlNodeName = "recordtable";
        /// <summary>Attribute telling whether the repository is stored in the recording file.</summary>
        public const string EmbeddedrepositoryAttributeName = "embeddedrepository";
        /// <summary>Attribute holding the relative path of an external repository.</summary>
        public const string RelativepathAttributeName = "relativepath";

        /// <summary>The kinds of technology a recording was made for.</summary>
        public enum RecorderMode
        {
            Global,
            Windows,
            DesktopWeb,
            Mobile
        }

        /// <summary>The types allowed as arguments of invoked actions, by full type name.</summary>
        public static readonly IDictionary<string, Type> SupportedInvokeArgumentTypes = new[]
        {
            typeof(string), typeof(bool), typeof(int), typeof(long), typeof(double), typeof(float),
            typeof(Duration), typeof(Location), typeof(Point), typeof(Rectangle), typeof(Size),
            typeof(Color), typeof(Keys), typeof(MouseButtons), typeof(ReportLevel)
        }.ToDictionary(t => t.FullName, t => t);

        private List<RecordItem> recordedItems;

        public RecordTable(string name, IList<RecordItem> recordedItems)
        {
            Name = name;
            Id = Guid.NewGuid();
            this.recordedItems = new List<RecordItem>(recordedItems ?? new List<RecordItem>());
            VariableStore = new VariableStore(this);
            Repository = new ElementRepository(name);
            RepeatCount = 1;
            SpeedFactor = 1.0;
            ReplayGenerateReport = true;
            UserCodeLanguage = CodeGenLanguage.CSharp;
            GeneratedCodeNamespace = Configuration.Current.Recorder.GeneratedCodeNamespace;
            GeneratedCodeClassName = name;
        }

        public string Name { get; set; }
        public Guid Id { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
        public bool IsReadOnly { get; set; }
        public int RepeatCount { get; set; }
        public double SpeedFactor { get; set; }
        /// <summary>Largest speed factor the recording's settings accept.</summary>
        public const double MaxSpeedFactor = 100000.0;
        /// <summary>Whether the module's items use the default logging unless they set their own.</summary>
        public bool UseDefaultItemLogging { get; set; } = true;
        public bool ReplayEnableTurboMode { get; set; }
        public bool ReplayGenerateReport { get; set; }
        public RecorderMode RecordingMode { get; set; }
        public string GeneratedCodeNamespace { get; set; }
        public string GeneratedCodeClassName { get; set; }
        public CodeGenLanguage UserCodeLanguage { get; set; }
        public ElementRepository Repository { get; set; }
        public VariableStore VariableStore { get; set; }
        public IList<string> ReferencedAssemblies { get; } = new List<string>();

        /// <summary>Gets or sets the recorded actions (the list itself, so changes are seen directly).</summary>
        public List<RecordItem> RecordedItems
        {
            get { return recordedItems; }
            set { recordedItems = value ?? new List<RecordItem>(); }
        }

        /// <summary>Gets the images stored outside the items, by id.</summary>
        public IDictionary<string, CompressedImage> ExternalImages { get; } = new Dictionary<string, CompressedImage>();

        /// <summary>Gets the recorded elements by path, used to build repository items.</summary>
        public IDictionary<RxPath, ElementInfo> PathElementMap { get; } = new Dictionary<RxPath, ElementInfo>();

        /// <summary>Gets the generated class name as a valid identifier.</summary>
        public string SafeGeneratedCodeClassName
        {
            get
            {
                var name = Regex.Replace(GeneratedCodeClassName ?? Name ?? string.Empty, @"[^\w]", "_");
                return name.Length == 0 || char.IsDigit(name[0]) ? "_" + name : name;
            }
        }

        /// <summary>Gets the name of the user code file beside the recording file.</summary>
        public string UserCodeFilename
        {
            get
            {
                if (FileName == null)
                    return null;
                var ext = UserCodeLanguage == CodeGenLanguage.VBNet ? ".UserCode.vb" : ".UserCode.cs";
                return System.IO.Path.GetFileNameWithoutExtension(FileName) + ext;
            }
        }

        /// <summary>Gets the validation result of all recorded actions.</summary>
        public IValidationResult ValidationResult
        {
            get
            {
                var result = new CombinedValidationResult();
                foreach (var item in recordedItems)
                    result.Append(item.Validate());
                return result;
            }
        }

        public ICollection<CaseInsensitiveString> VariableNames
        {
            get { return VariableStore.VariableNames; }
        }

        public ICollection<CaseInsensitiveString> ForbiddenVariableNames
        {
            get { return new CaseInsensitiveString[] { SafeGeneratedCodeClassName, "repo" }; }
        }

        /// <summary>Returns whether the default logging is used for the item.</summary>
        public bool CheckUseDefaultLogging(IUseDefaultLogging item)
        {
            return item.UseDefaultLogging ?? Configuration.Current.Recorder.UseDefaultLogging;
        }

        /// <summary>Generates the code of the recording, restricted to the given items.</summary>
        public string CreateCodeWithClass(CodeGenLanguage language, IList<int> itemIndices, bool usingImageResource, string rootNamespace)
        {
            return RecordTableCodeGenerator.Generate(this, language, itemIndices, usingImageResource, rootNamespace);
        }

        /// <summary>Generates the user code class of the recording.</summary>
        public string CreateUserCodeWithClass(CodeGenLanguage language, string rootNamespace)
        {
            return RecordTableUserCodeGenerator.GenerateUserCode(this, language, rootNamespace);
        }

        /// <summary>Returns the repository items the recorded actions are bound to.</summary>
        public IList<RepositoryEntry> GetBoundRepositoryItems()
        {
            return GetBoundRepositoryItems(recordedItems, Repository);
        }

        public IList<RepositoryEntry> GetBoundRepositoryItems(IList<RecordItem> items, ElementRepository repository)
        {
            var result = new List<RepositoryEntry>();
            foreach (var item in items.OfType<IBindToRepository>())
            {
                var entry = repository == null ? item.BindToRepository() : item.BindToRepository(repository);
                if (entry != null && !result.Contains(entry))
                    result.Add(entry);
            }
            return result;
        }

        /// <summary>Maps the variables of <paramref name="associatedContainer"/> to the module variables of the same name.</summary>
        public IDictionary<CaseInsensitiveString, CaseInsensitiveString> GetAssociatedVariables(IVariableBindingContainer associatedContainer)
        {
            var result = new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
            if (associatedContainer == null)
                return result;
            foreach (var name in associatedContainer.VariableNames)
            {
                if (VariableStore.VariableNames.Contains(name))
                    result[name] = name;
            }
            return result;
        }

        public IDictionary<CaseInsensitiveString, CaseInsensitiveString> GetAssociatedVariablesWithoutOverrides(IVariableBindingContainer associatedContainer)
        {
            var result = new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
            if (associatedContainer != null)
            {
                foreach (var name in associatedContainer.VariableNames)
                    result[name] = name;
            }
            return result;
        }

        public void RenameVariable(CaseInsensitiveString oldName, CaseInsensitiveString newName)
        {
            foreach (var item in recordedItems)
                item.RenameVariableInBindings(oldName, newName);
        }

        /// <summary>Returns the attribute of the element described by <paramref name="info"/>, or null.</summary>
        public AttributeInfo GetAttributeFromInfo(ElementInfo info, bool includeDynamic, string attributeName)
        {
            foreach (var cap in GetCapabilities(info, includeDynamic))
            {
                AttributeDescriptor desc;
                if (cap.Attributes.TryGetValue(attributeName.ToLowerInvariant(), out desc))
                    return new AttributeInfo(desc.Name, desc.ValueType, cap.Name);
            }
            return null;
        }

        /// <summary>Returns the attribute names of the element described by <paramref name="info"/>.</summary>
        public List<CaseInsensitiveString> GetAttributeNamesFromInfo(ElementInfo info, bool onlySettable, bool includeDynamic)
        {
            var result = new List<CaseInsensitiveString>();
            foreach (var cap in GetCapabilities(info, includeDynamic))
            {
                foreach (var desc in cap.Attributes.Values)
                {
                    if ((!onlySettable || !desc.ReadOnly) && !result.Contains(desc.DisplayName))
                        result.Add(desc.DisplayName);
                }
            }
            return result;
        }

        /// <summary>Returns the actions that can be invoked on the element described by <paramref name="info"/>.</summary>
        public IList<ActionInfo> GetFilteredActionsFromInfo(ElementInfo info, bool includeDynamic)
        {
            var result = new List<ActionInfo> { ActionInfo.Focus, ActionInfo.EnsureVisible };
            foreach (var cap in GetCapabilities(info, includeDynamic))
            {
                foreach (var desc in cap.Actions.Values)
                {
                    var action = new ActionInfo(cap, desc);
                    if (!result.Contains(action))
                        result.Add(action);
                }
            }
            return result;
        }

        private static IEnumerable<Capability> GetCapabilities(ElementInfo info, bool includeDynamic)
        {
            var element = info?.LiveElementOrSnapshot;
            if (element != null)
            {
                foreach (var cap in element.Capabilities)
                    yield return cap;
                if (includeDynamic && element.DynamicCapability != null)
                    yield return element.DynamicCapability;
                yield break;
            }

            var tailCap = info?.Path?.GetCapabilityForTailNodeTest();
            if (tailCap != null)
                yield return tailCap;
        }

        /// <summary>Creates a record item from its XML form.</summary>
        public RecordItem GetRecordItemFromXmlNode(XmlNode node)
        {
            return RecordItemFactory.Create(node, this);
        }

        /// <summary>Returns the body of the user code method of <paramref name="item"/> in the user code file; null if there is none.</summary>
        public static string GetExistingUserCode(UserCodeRecordItem item)
        {
            var table = item.Owner;
            if (table?.FileName == null || table.UserCodeFilename == null || string.IsNullOrEmpty(item.MethodInfo?.Name))
                return null;

            var file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(table.FileName) ?? string.Empty, table.UserCodeFilename);
            if (!File.Exists(file))
                return null;

            var code = File.ReadAllText(file);
            var match = Regex.Match(code, @"\b(void|Sub)\s+" + Regex.Escape(item.MethodInfo.Name) + @"\s*\(");
            if (!match.Success)
                return null;

            var open = code.IndexOf('{', match.Index);
            if (open < 0 || match.Groups[1].Value == "Sub")
            {
                var bodyStart = code.IndexOf('\n', match.Index) + 1;
                var endSub = code.IndexOf("End Sub", match.Index, StringComparison.OrdinalIgnoreCase);
                return bodyStart <= 0 || endSub < bodyStart ? null : code.Substring(bodyStart, code.LastIndexOf('\n', endSub) + 1 - bodyStart);
            }

            var depth = 0;
            for (var i = open; i < code.Length; i++)
            {
                if (code[i] == '{')
                    depth++;
                else if (code[i] == '}' && --depth == 0)
                {
                    var bodyStart = code.IndexOf('\n', open) + 1;
                    var bodyEnd = code.LastIndexOf('\n', i) + 1;
                    return bodyStart <= 0 || bodyEnd < bodyStart ? null : code.Substring(bodyStart, bodyEnd - bodyStart);
                }
            }
            return null;
        }

        internal static object CheckGeneratedCodeNamespace(object value)
        {
            var ns = (string)value;
            if (string.IsNullOrWhiteSpace(ns) || !Regex.IsMatch(ns, @"^[A-Za-z_]\w*(\.[A-Za-z_]\w*)*$"))
                throw new ArgumentException("'" + ns + "' is not a valid namespace.");
            return ns;
        }

        internal static object CheckGeneratedCodeClassName(object value)
        {
            var name = (string)value;
            if (string.IsNullOrWhiteSpace(name) || !Regex.IsMatch(name, @"^[A-Za-z_]\w*$"))
                throw new ArgumentException("'" + name + "' is not a valid class name.");
            return name;
        }
    }
}
