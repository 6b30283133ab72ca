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
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// A recording module: the recorded actions, the repository they act on, the module
    /// variables and the settings used to generate and replay its code.
    /// </summary>
    public class RecordTable : IVariableBindingContainer, ICloneable
    {
        private string userCodeFilename;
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
            Mobile,
            Run,
            RunLimited,
            Recording,
            RecordingLimited
        }

        /// <summary>The columns of the recorder's action table.</summary>
        public enum Columns
        {
            Index,
            Action,
            Properties,
            RepositoryItem,
            MethodName
        }

        /// <summary>Arguments of <see cref="IsValidChanged"/>.</summary>
        public class IsValidChangedArgs : EventArgs
        {
            public IsValidChangedArgs(bool isValid)
            {
                IsValid = isValid;
            }

            public bool IsValid { get; private set; }
            public ElementRepository MergeRepository { get; set; }
            public Ranorex.Controls.Repository.RepositoryChangeReason RepositoryChangeReason { get; set; }
        }

        /// <summary>The saved state of a recording, used by undo and redo.</summary>
        public class Memento
        {
            public Memento(string xmlString, IDictionary<string, CompressedImage> externalImages)
            {
                XmlString = xmlString;
                ExternalImages = externalImages;
            }

            public string XmlString { get; private set; }
            public IDictionary<string, CompressedImage> ExternalImages { get; private set; }

            public override bool Equals(object obj)
            {
                var memento = obj as Memento;
                return memento != null && XmlString == memento.XmlString;
            }

            public override int GetHashCode()
            {
                return XmlString.GetHashCode();
            }
        }

        /// <summary>Raised when the validity of a recording changes.</summary>
        public static event EventHandler<IsValidChangedArgs> IsValidChanged;
        public event EventHandler NameChanged;
        public event EventHandler RecordingModeChanged;
        public event Func<IList<RepositoryEntry>> BoundUserCodeRepositoryItemsRequested;

        /// <summary>The types allowed as arguments of invoked actions, by full type name.</summary>
        public static readonly IDictionary<string, Type> SupportedInvokeArgumentTypes = new[]
        {
            typeof(string), typeof(bool), typeof(int), typeof(long), typeof(double), typeof(float),
            typeof(Duration), typeof(Location), typeof(Point), typeof(Rectangle), typeof(Size),
            typeof(Color), typeof(Keys), typeof(MouseButtons), typeof(ReportLevel)
        }.ToDictionary(t => t.FullName, t => t);

        private List<RecordItem> recordedItems;
        private string name;
        private RecorderMode recordingMode;
        private long capturedChangeStateHash;
        private bool? isValid;
        private readonly object itemLock = new object();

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

        public string Name
        {
            get { return name; }
            set
            {
                if (name == value)
                    return;
                name = value;
                NameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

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
        public RecorderMode RecordingMode
        {
            get { return recordingMode; }
            set
            {
                if (recordingMode == value)
                    return;
                recordingMode = value;
                RecordingModeChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>Gets or sets whether the repository is stored in the recording file.</summary>
        public bool IsRepositoryEmbedded { get; set; } = true;
        /// <summary>Gets the object to lock while the recorded items are changed.</summary>
        public object ItemLock => itemLock;
        /// <summary>Gets whether the recording changed since it was loaded or saved.</summary>
        public bool IsDirty => ComputeChangeStateHash() != capturedChangeStateHash;
        /// <summary>Gets whether an item acts on a remote (mobile) device.</summary>
        public bool HasRemoteRecordItems => recordedItems.Any(item => item.IsRemote);
        /// <summary>Gets the recording itself, as shown in the property grid.</summary>
        public object VisibleProperties => this;

        /// <summary>Gets whether no recorded action has a validation error; validates once.</summary>
        public bool IsValid
        {
            get
            {
                if (isValid == null)
                    Validate();
                return isValid.Value;
            }
        }
        public string GeneratedCodeNamespace { get; set; }
        public string GeneratedCodeClassName { get; set; }
        public CodeGenLanguage UserCodeLanguage { get; set; }
        public ElementRepository Repository { get; set; }
        public VariableStore VariableStore { get; set; }
        public IList<string> ReferencedAssemblies { get; set; } = new List<string>();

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

        /// <summary>Gets or sets the name of the user code file beside the recording file (by default the recording's name).</summary>
        public string UserCodeFilename
        {
            get
            {
                if (userCodeFilename != null)
                    return userCodeFilename;
                if (FileName == null)
                    return null;
                var ext = UserCodeLanguage == CodeGenLanguage.VBNet ? ".UserCode.vb" : ".UserCode.cs";
                return System.IO.Path.GetFileNameWithoutExtension(FileName) + ext;
            }
            set { userCodeFilename = value; }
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

        /// <summary>Generates the code of the whole recording.</summary>
        public string CreateCodeWithClass(CodeGenLanguage language, bool usingImageResource, string rootNamespace = "")
        {
            return CreateCodeWithClass(language, null, usingImageResource, rootNamespace);
        }

        /// <summary>Generates the user code class of the recording.</summary>
        public string CreateUserCodeWithClass(CodeGenLanguage language, string rootNamespace = "")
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

        /// <summary>Creates a recording from a file, or from <paramref name="stream"/> when one is given.</summary>
        public static RecordTable CreateFromFile(string fileName, Stream stream)
        {
            var closeStream = false;
            if (stream == null)
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                closeStream = true;
            }

            using (closeStream ? stream : null)
            {
                XmlDoc doc;
                try
                {
                    doc = new XmlDoc(stream);
                }
                catch (Exception ex)
                {
                    throw new RanorexException("Recording XML format is invalid.", ex);
                }
                var fullName = File.Exists(fileName) ? System.IO.Path.GetFullPath(fileName) : fileName;
                return CreateFromXmlNode(doc, fullName, null);
            }
        }

        /// <summary>Gets the file of a saved recording's external repository; null where the repository is embedded.</summary>
        public static string ResolveExternalRepositoryFilename(string recordTableFileName)
        {
            var table = CreateFromFile(recordTableFileName);
            return table.IsRepositoryEmbedded ? null : table.Repository?.FileName;
        }

        /// <summary>Creates a recording from a file.</summary>
        public static RecordTable CreateFromFile(string fileName)
        {
            return CreateFromFile(fileName, null);
        }

        /// <summary>Reads the recording mode of a recording file without creating the recording.</summary>
        public static RecorderMode ResolveRecordMode(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return new XmlDoc(stream).Get("mode", RecorderMode.Global);
            }
        }

        /// <summary>Creates a recording from the state saved by <see cref="CreateMemento"/>; keeps the file and repository of <paramref name="current"/>.</summary>
        public static RecordTable CreateFromMemento(Memento memento, RecordTable current)
        {
            return CreateFromXmlNode(XmlDoc.CreateFromString(memento.XmlString, false), current?.FileName, current);
        }

        private static RecordTable CreateFromXmlNode(XmlNode node, string fileName, RecordTable current)
        {
            try
            {
                if (node.Name != XmlNodeName)
                    throw new FormatException(string.Format("Invalid {0} XML document. The {0} element does not exist.", XmlNodeName));

                var name = node.HasChild("name") ? node.Child("name").InnerText : System.IO.Path.GetFileNameWithoutExtension(fileName ?? string.Empty);
                var table = new RecordTable(name, null) { FileName = fileName };
                if (node.HasAttribute("id"))
                    table.Id = node.Get<Guid>("id");
                table.recordingMode = node.Get("mode", RecorderMode.Global);
                table.IsRepositoryEmbedded = node.Get(EmbeddedrepositoryAttributeName, true);
                if (node.HasChild("description"))
                    table.Description = node.Child("description").InnerText;

                if (node.HasChild("codegen"))
                {
                    var codegen = node.Child("codegen");
                    table.GeneratedCodeClassName = codegen.Get("classname", table.GeneratedCodeClassName);
                    table.GeneratedCodeNamespace = codegen.Get("namespace", table.GeneratedCodeNamespace);
                    table.UserCodeLanguage = codegen.Get("language", CodeGenLanguage.CSharp);
                }

                if (node.HasChild("settings"))
                {
                    var settings = node.Child("settings");
                    table.RepeatCount = settings.Get("repeatcount", 1);
                    table.SpeedFactor = settings.Get("speedfactor", 1.0);
                    table.ReplayEnableTurboMode = settings.Get("turbomode", false);
                    table.ReplayGenerateReport = settings.Get("generatereport", true);
                    table.UseDefaultItemLogging = settings.Get("usedefaultitemlogging", true);
                }

                if (node.HasChild("references"))
                    foreach (var reference in node.Child("references").GetChildren("reference"))
                        table.ReferencedAssemblies.Add(reference.InnerText);

                bool changeDetected = false;
                if (node.HasChild("variables"))
                    table.VariableStore = new VariableStore(table, node.Child("variables"), out changeDetected);

                if (current != null)
                    table.Repository = current.Repository;
                else if (node.HasChild(ElementRepository.RepositoryXmlNodeName))
                    table.Repository = ReadRepository(node.Child(ElementRepository.RepositoryXmlNodeName), table);

                foreach (var itemNode in node.Child("recorditems").Children ?? new List<XmlNode>())
                {
                    if (itemNode.NodeType == XmlNodeType.Element)
                        table.recordedItems.Add(RecordItemFactory.Create(itemNode, table));
                }

                if (current != null)
                    table.capturedChangeStateHash = current.capturedChangeStateHash;
                else
                    table.CaptureChangeState();
                if (changeDetected)
                    table.capturedChangeStateHash++;
                return table;
            }
            catch (Exception ex)
            {
                throw new RanorexException("Recording XML format is invalid.", ex);
            }
        }

        private static ElementRepository ReadRepository(XmlNode node, RecordTable table)
        {
            if (table.IsRepositoryEmbedded)
            {
                var embedded = ElementRepository.CreateFromXmlNode(node);
                embedded.VariableStore = table.VariableStore;
                return embedded;
            }

            var relativePath = node.Get<string>(RelativepathAttributeName, null);
            var repository = new ElementRepository(node.Get("name", table.Name + "Repository")) { RelativeFilePath = relativePath };
            if (node.HasAttribute("id"))
                repository.Id = node.Get<Guid>("id");
            if (!string.IsNullOrWhiteSpace(relativePath))
            {
                var directory = System.IO.Path.GetDirectoryName(table.FileName ?? string.Empty);
                repository.FileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(directory ?? string.Empty, relativePath.Replace('\\', System.IO.Path.DirectorySeparatorChar)));
            }
            return repository;
        }

        /// <summary>Gets the XML document of the recording, the form it is saved in.</summary>
        public XmlDoc ToXmlDoc()
        {
            var doc = new XmlDoc(XmlNodeName);
            doc.Set("id", Id);
            doc.AddRxVersionAttribute();
            doc.Set("mode", RecordingMode);
            doc.Set(EmbeddedrepositoryAttributeName, IsRepositoryEmbedded.ToString().ToLowerInvariant());
            doc.AddElementChildWithText("name", Name);
            if (!string.IsNullOrEmpty(Description))
                doc.AddElementChildWithText("description", Description);

            var codegen = doc.AddElement("codegen");
            codegen["classname"] = GeneratedCodeClassName;
            codegen["namespace"] = GeneratedCodeNamespace;
            codegen.Set("language", UserCodeLanguage);

            var settings = doc.AddElement("settings");
            settings.Set("repeatcount", RepeatCount);
            settings.Set("speedfactor", SpeedFactor);
            settings.Set("turbomode", ReplayEnableTurboMode);
            settings.Set("generatereport", ReplayGenerateReport);
            settings.Set("usedefaultitemlogging", UseDefaultItemLogging);

            var references = doc.AddElement("references");
            foreach (var reference in ReferencedAssemblies)
                references.AddElementChildWithText("reference", reference);

            var items = doc.AddElement("recorditems");
            foreach (var item in recordedItems)
                items.AddChild(item.CreateXmlNode(items, true));

            doc.AddChild(VariableStore.GetXmlNode(doc));
            doc.AddChild(GetRepositoryNode());
            return doc;
        }

        private XmlNode GetRepositoryNode()
        {
            if (IsRepositoryEmbedded)
                return Repository.ToXmlDoc(true, RefScreenshotStoreMode.IncludeUnflushed, false).Clone();

            var node = Repository.ToXmlDoc(false, RefScreenshotStoreMode.Omit, true).Clone();
            var relativePath = Repository.RelativeFilePath;
            if (Repository.FileName != null && FileName != null)
                relativePath = MakeRelativePath(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FileName)), Repository.FileName);
            node[RelativepathAttributeName] = relativePath ?? string.Empty;
            return node;
        }

        private static string MakeRelativePath(string directory, string file)
        {
            var baseUri = new Uri(directory.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar);
            return Uri.UnescapeDataString(baseUri.MakeRelativeUri(new Uri(System.IO.Path.GetFullPath(file))).ToString()).Replace('/', '\\');
        }

        /// <summary>Gets the XML representation of the recording.</summary>
        public string ToXmlString()
        {
            return ToXmlDoc().ToXmlString(XmlFormattingMode.Multiline);
        }

        /// <summary>Saves the recording to its file, to <paramref name="stream"/> when one is given, or to a file the user chooses.</summary>
        /// <returns>True if the recording was saved, false if the user cancelled the dialog.</returns>
        public bool SaveToFile(Stream stream, bool forceSaveAs)
        {
            var recordTableName = FileName ?? (Name + "." + FileExtensions.RecordingExtension);
            if ((stream == null) && ((FileName == null) || forceSaveAs))
            {
                var dlg = new SaveFileDialog { RestoreDirectory = true, InitialDirectory = GetRecordingsDirectory() };
                FileSystem.TryCreateDirectory(dlg.InitialDirectory);
                dlg.OverwritePrompt = true;
                dlg.Filter = string.Format("Ranorex Recording(*.{0})|*.{0}", FileExtensions.RecordingExtension);
                dlg.FileName = recordTableName;

                if (DialogResult.OK != dlg.ShowDialog())
                    return false;

                recordTableName = dlg.FileName;
            }

            if (stream == null)
            {
                Name = System.IO.Path.GetFileNameWithoutExtension(recordTableName);
                FileName = System.IO.Path.GetFullPath(recordTableName);
            }
            var doc = ToXmlDoc();
            capturedChangeStateHash = ComputeChangeStateHash(doc);
            if (stream == null)
            {
                using (var fileStream = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    doc.Write(fileStream, XmlFormattingMode.Multiline);
            }
            else
                doc.Write(stream, XmlFormattingMode.Multiline);
            return true;
        }

        /// <summary>Saves the recording to its file, or to a file the user chooses.</summary>
        public bool SaveToFile(bool forceSaveAs)
        {
            return SaveToFile(null, forceSaveAs);
        }

        /// <summary>Saves the current state, for undo and redo.</summary>
        public Memento CreateMemento()
        {
            return new Memento(ToXmlDoc().ToXmlString(XmlFormattingMode.Compact), null);
        }

        /// <summary>Deep-clones the recording; the clone shares the repository.</summary>
        public object Clone()
        {
            var clone = CreateFromXmlNode(ToXmlDoc(), FileName, this);
            clone.IsClone = true;
            return clone;
        }

        /// <summary>Deep-clones the recording; the clone uses <paramref name="repository"/>.</summary>
        public object Clone(ElementRepository repository)
        {
            var clone = (RecordTable)Clone();
            clone.Repository = repository;
            return clone;
        }

        /// <summary>Gets whether this recording was created by <see cref="Clone()"/>.</summary>
        public bool IsClone { get; private set; }

        /// <summary>Gets the hash captured when the recording was loaded or saved; <see cref="IsDirty"/> compares with it.</summary>
        public long CapturedChangeStateHash => capturedChangeStateHash;

        /// <summary>Gives the recording a new id (e.g. for a copied recording file).</summary>
        public void SetNewId(Guid id)
        {
            Id = id;
        }

        /// <summary>Reads the product version a recording file was saved with, without loading it.</summary>
        public static string ResolveVersion(string recordTableFilename)
        {
            return XmlTools.PreviewXmlAttribute(recordTableFilename, new PreviewXmlData(XmlNodeName, XmlAttributeNames.RxVersionAttributeName));
        }

        /// <summary>Stores the hash of the recording's data; <see cref="IsDirty"/> compares with it.</summary>
        public void CaptureChangeState()
        {
            capturedChangeStateHash = ComputeChangeStateHash();
        }

        /// <summary>Calculates the hash of the recording's data.</summary>
        public long ComputeChangeStateHash()
        {
            return ComputeChangeStateHash(ToXmlDoc());
        }

        private static long ComputeChangeStateHash(XmlDoc doc)
        {
            return LongHash.Begin().Add(doc.ToXmlString(XmlFormattingMode.None)).Finish();
        }

        /// <summary>Calculates the hash of the recording's data (high part) together with its repository's (low part).</summary>
        public GuidHash ComputeFullChangeStateHash(long? recordTableChangeStateHash = null, long? repositoryChangeStateHash = null)
        {
            return GuidHash.FromLongs(recordTableChangeStateHash ?? ComputeChangeStateHash(),
                repositoryChangeStateHash ?? (Repository != null ? Repository.ComputeChangeStateHash() : 0L));
        }

        /// <summary>Validates the recorded actions and raises <see cref="IsValidChanged"/> when the validity changed.</summary>
        public IValidationResult Validate()
        {
            var result = ValidationResult;
            var wasValid = isValid;
            isValid = !result.HasErrors;
            if (wasValid != isValid)
                IsValidChanged?.Invoke(this, new IsValidChangedArgs(isValid.Value));
            return result;
        }

        /// <summary>Forgets the last validation result; the next <see cref="IsValid"/> validates again.</summary>
        public void InvalidateValidationResult()
        {
            isValid = null;
        }

        /// <summary>Returns the repository items bound in user code, as the owner of the recording answers.</summary>
        public IList<RepositoryEntry> GetBoundUserCodeRepositoryItems()
        {
            return BoundUserCodeRepositoryItemsRequested?.Invoke() ?? new List<RepositoryEntry>();
        }

        /// <summary>Returns the index of <paramref name="item"/> in the recorded items, or -1.</summary>
        public int GetRecordItemIndex(RecordItem item)
        {
            return recordedItems.IndexOf(item);
        }

        /// <summary>Adds the elements of the recorded actions that the repository lacks to the repository.</summary>
        public void UpdateRepository()
        {
            foreach (var item in recordedItems.OfType<IBindToRepository>())
                item.BindToRepository(Repository);
        }

        /// <summary>Points the actions bound to repository items at the new ids of <paramref name="guidMap"/>.</summary>
        public void UpdateRecordItemInfos(IDictionary<Guid, Guid> guidMap)
        {
            foreach (var item in recordedItems.OfType<ElementRecordItem>())
            {
                Guid newId;
                if (item.Info != null && guidMap.TryGetValue(item.Info.Id, out newId))
                    item.Info.Id = newId;
            }
        }

        /// <summary>Initializes the code cache of the items: their code is generated when asked for, so nothing is kept.</summary>
        public static void InitCodeCache(IEnumerable<RecordItem> items)
        {
        }

        /// <summary>Gets the directory where recordings are saved by default.</summary>
        public static string GetRecordingsDirectory()
        {
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Ranorex\\Recordings");
        }

        /// <summary>Returns the capabilities of the element of <paramref name="info"/>; the live element or snapshot in <paramref name="element"/>.</summary>
        public IList<Capability> GetCapabilities(ElementInfo info, bool includeDynamic, out Element element)
        {
            element = info?.LiveElementOrSnapshot;
            return GetCapabilities(info, includeDynamic).ToList();
        }

        /// <summary>Returns the attributes of the elements of <paramref name="infos"/>, one list per element.</summary>
        public IEnumerable<IEnumerable<AttributeInfo>> GetAttributesFromInfos(IEnumerable<ElementInfo> infos, bool onlySettable, bool includeDynamic)
        {
            return infos.Select(info => GetAttributeNamesFromInfo(info, onlySettable, includeDynamic)
                .Select(attributeName => GetAttributeFromInfo(info, includeDynamic, attributeName.ToString()))
                .Where(attribute => attribute != null).ToList()).ToList();
        }

        /// <summary>Returns the actions of the elements of <paramref name="infos"/>, one list per element.</summary>
        public IEnumerable<IEnumerable<ActionInfo>> GetFilteredActionsFromInfos(IEnumerable<ElementInfo> infos, bool includeDynamic)
        {
            return infos.Select(info => GetFilteredActionsFromInfo(info, includeDynamic)).ToList();
        }

        /// <summary>Returns the name of the first attribute of the element of <paramref name="info"/>, or null.</summary>
        public string GetDefaultAttributeName(ElementInfo info, bool includeDynamic, out Element element)
        {
            var capabilities = GetCapabilities(info, includeDynamic, out element);
            return capabilities.SelectMany(cap => cap.Attributes.Values).Select(desc => desc.Name).FirstOrDefault();
        }

        /// <summary>Creates a record item from its XML form.</summary>
        public RecordItem GetRecordItemFromXmlNode(XmlNode node)
        {
            return RecordItemFactory.Create(node, this);
        }

        /// <summary>Asked first by <see cref="GetExistingUserCode"/> for the body of a user code method (the IDE answers from its code model).</summary>
        public static event Func<UserCodeRecordItem, string> ExistingUserCodeRequested;

        /// <summary>Returns the body of the user code method of <paramref name="item"/> in the user code file; null if there is none.</summary>
        public static string GetExistingUserCode(UserCodeRecordItem item)
        {
            var existingUserCodeRequested = ExistingUserCodeRequested;
            if (existingUserCodeRequested != null)
                return existingUserCodeRequested(item);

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
