/*
 * Serves as the root container for module groups. It is built from a file, a stream or an XML
 * string through the test-suite deserializer, and it saves by serializing itself and all its
 * descendants under a module-group root element. Dirtiness is tracked by hashing the serialized
 * XML and comparing it with the hash captured after loading or saving. Entries are registered by
 * id in a FlatEntryListByIdManager, which backs renaming and the unique-name checks. ActiveTable
 * keeps the current table on the test container activity that TestReport reports as current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using Ranorex.Common.Extensions;
using static Ranorex.Core.Testing.TestSuiteEntryHierarchy;

namespace Ranorex.Core.Testing
{
    public sealed class ModuleGroupTable : TestSuiteEntryContainer, ISerializableToXmlDoc, ITestSuiteEntryRootInternal, ITestSuiteEntryRoot
    {
        #region Public Properties

        public IList<ModuleGroupNode> ModuleGroups
        {
            // Builds a new list on each read from all descendants, not only direct children, that
            // are ModuleGroupNode instances. Changes to the returned list do not affect the table.
            get { return TestSuiteEntryHierarchy.GetDescendants(TestSuiteEntry).OfType<ModuleGroupNode>().ToList(); }
        }

        #region ITestSuiteEntryRootInternal Members

        /// <summary>
        /// Each table gets its own manager. The internal EntryManager property and the other
        /// members reach it through Impl, because it is implemented explicitly.
        /// </summary>
        FlatEntryListByIdManager ITestSuiteEntryRootInternal.EntryManager { get; } = new FlatEntryListByIdManager();

        /// <summary> The id registry, for the IDE add-in. </summary>
        internal FlatEntryListByIdManager EntryManager => Impl.EntryManager;

        #endregion ITestSuiteEntryRootInternal Members

        /// <summary>
        /// Written by CaptureChangeState and compared against a freshly computed hash in IsDirty.
        /// </summary>
        public int CapturedChangeStateHash { get; set; }

        // this is used to check if there are dirty modules before saving. We save independend of dirty state
        // of the module group table, as a module containig the binding (but is not dirty) may
        // be loaded later
        public bool HasDirtyModules { get; set; }

        #endregion Public Properties

        public bool IsReadOnly { get; set; }
        
        /// <summary>
        /// Each read serializes the whole table to compute the current hash, so this is as costly
        /// as a ToXmlDoc call.
        /// </summary>
        public bool IsDirty
        {
            // IsDirty should return true, if something on the module group table itself changed.
            // We need this for updating the packaging
            get { return Impl.ComputeChangeStateHash() != CapturedChangeStateHash; }
        }

        public string FileName
        {
            get { return fileName; }
            // Setting the file name also renames the table: "dir/Shared.ext" gives the name
            // "Shared", and null falls back to DefaultOwnerName, which is the empty string.
            set
            {
                fileName = value;
                if (fileName != null)
                    NameInternal = System.IO.Path.GetFileNameWithoutExtension(fileName);
                else
                    NameInternal = DefaultOwnerName;
            }
        }

        public TestSuiteEntryContainer TestSuiteEntry
        {
            // The table is its own hierarchy root, so the hierarchy helpers and AddChildInternal
            // operate directly on it.
            get { return this; }
        }

        public string DefaultOwnerName
        {
            get { return string.Empty; }
        }

        /// <summary>Creates a new, empty module group table with the given name.</summary>
        public ModuleGroupTable(string name)
        {
            // A null name is stored as the empty string.
            NameInternal = name ?? string.Empty;
        }

        /// <summary>Creates a new, empty module group table with the name and file of <paramref name="other"/>.</summary>
        public ModuleGroupTable(ModuleGroupTable other)
        {
            // Only the name and file name are copied. The new table starts without module groups.
            if (other == null) throw new ArgumentNullException("other");
            NameInternal = other.Name;
            // Assigns the field, not the FileName property, so the copied name stays as other.Name
            // instead of being derived from the file name.
            fileName = other.FileName;
        }

        // Called by the deserialization
        internal ModuleGroupTable(CaseInsensitiveString id, XmlNode node) : base(id, node)
        {
        }

        #region internal/private members

        /// <summary>
        /// Used both for the default save name and for the save dialog's file filter.
        /// </summary>
        internal static readonly string FileExtensionWithDot = "." + FileExtensions.ModuleGroupTableExtension;

        // XML doc form which this table was loaded
        private string fileName;

        internal const string ModuleGroupTableDocStr = "modulegroupdoc";

        internal const string NewModuleGroupName = "ModuleGroup";
        internal const string NewModuleGroupDefaultValue = "ModuleGroupDefaultValue";

        /// <summary>
        /// Static, so saves from every table instance run one at a time.
        /// </summary>
        private static readonly object lockObject = new object();

        /// <summary>
        /// Returns null when there is no current activity or it is not a TestContainerActivity. In
        /// that case the setter does nothing.
        /// </summary>
        internal static ModuleGroupTable ActiveTable
        {
            get
            {
                var activity = TestReport.CurrentTestContainerActivity as TestContainerActivity;
                return activity?.ActiveModuleGroupTable;
            }
            set
            {
                var activity = TestReport.CurrentTestContainerActivity as TestContainerActivity;
                if (activity != null)
                {
                    activity.ActiveModuleGroupTable = value;
                }
            }
        }

        #endregion internal/private members

        #region Interface Implementation

        // for convenience
        private Ranorex.Core.Testing.Interfaces.ITestSuiteEntryRootInternal Impl => this;

        #region Static Factory Methods
        public static ModuleGroupTable CreateFromFile(string fileName)
        {
            return CreateFromFile(fileName, null);
        }

        public static ModuleGroupTable CreateFromFile(string fileName, Stream stream)
        {
            // A stream supplied by the caller is read but left open. Only the FileStream opened
            // here is disposed, because the using statement accepts null and then disposes
            // nothing.
            Boolean closeStream = false;
            if (stream == null)
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                closeStream = true;
            }

            using (closeStream ? stream : null)
            {
                var table = CreateFromXmlNode(new XmlDoc(stream));
                // Setting FileName after deserialization replaces the stored name with one derived
                // from the file name.
                table.FileName = fileName;
                return table;
            }
        }

        /// <summary>
        /// Creates a ModuleGroupTable from the xml string representation.
        /// </summary>
        /// <param name="xml">The DAT Xml to create the Data Tables from.</param>
        /// <returns>The new ModuleGroupTable item.</returns>
        public static ModuleGroupTable CreateFromXmlString(string xml)
        {
            return CreateFromXmlNode(XmlDoc.CreateFromString(xml, false));
        }

        /// <summary>
        /// Creates a ModuleGroupTable from an XML Node.
        /// </summary>
        /// <param name="node">Node to create ModuleGroupTable from.</param>
        /// <returns></returns>
        public static ModuleGroupTable CreateFromXmlNode(XmlNode node)
        {
            try
            {
                var table = (ModuleGroupTable)new TestSuiteEntryDeSerializer(false, null, true, false).Create(node, null);
                // Captures the hash right after loading, so a freshly loaded table reports IsDirty
                // as false.
                table.Impl.CaptureChangeState();
                return table;
            }
            catch (Exception e)
            {
                // Any failure, including a root node that is not a module group table and
                // therefore fails the cast, is rethrown as RanorexException with the original as
                // its inner exception.
                throw new RanorexException("Module Groups XML format is invalid.", e);
            }
        }
#endregion Static Factory Methods

        public void SaveToFile(Stream stream, bool forceSaveAs)
        {
            lock (lockObject)
            {
                // Uses FileName first, then the table name plus the extension, and otherwise null.
                // For example, with no file and name "Shared", saveName becomes "Shared" followed
                // by FileExtensionWithDot. With neither, the dialog below is shown.
                string saveName = FileName ?? (!string.IsNullOrEmpty(this.Name) ? this.Name + FileExtensionWithDot : null) ;

                if (saveName == null || forceSaveAs)
                {
                    // The dialog opens in the test suites directory, which is created first if it
                    // does not exist.
                    var fileDialog = new System.Windows.Forms.SaveFileDialog
                    {
                        DefaultExt = FileExtensions.ModuleGroupTableExtension,
                        RestoreDirectory = true,
                        InitialDirectory = Paths.GetTestSuitesDirectory()
                    };
                    FileSystem.TryCreateDirectory(fileDialog.InitialDirectory);
                    fileDialog.OverwritePrompt = true;
                    fileDialog.Filter = string.Format("Ranorex Module Group (*{0})|*{0}", FileExtensionWithDot);
                    fileDialog.FileName = saveName;
                    
                    var result = fileDialog.ShowDialog();
                    // If the user cancels, the method returns without changing the name, the file
                    // or the dirty state.
                    if (result != System.Windows.Forms.DialogResult.OK)
                        return;
                    saveName = fileDialog.FileName;
                }

                NameInternal = System.IO.Path.GetFileNameWithoutExtension(saveName);
                FileName = saveName;
                // Captured after the name and file are updated, so the hash includes the new name
                // and IsDirty reads false once the save completes.
                Impl.CaptureChangeState();

                HasDirtyModules = false;

                XmlDoc doc = ToXmlDoc();
                StringTools.WriteUtf8StringToFileOrStream(saveName, stream, doc.ToXmlString(XmlFormattingMode.Multiline) );
            }
        }

        #region Serialization

        /// <summary>
        /// Serializes the ModuleGroupTable to XmlDoc.
        /// </summary>
        /// <returns>The XmlDoc document.</returns>
        public XmlDoc ToXmlDoc()
        {
            // Builds a root element with the version attribute, then attaches the serialized table
            // tree as its single child.
            var doc = new XmlDoc( XmlNodeNames.ModuleGroupTable.ModuleGroupTableDoc );
            doc.AddRxVersionAttribute();

            var node = TestSuiteEntrySerializer.SerializeCurrentAndDescendants(this);
            
            doc.AddChild( node );

            return doc;
        }

        #endregion Serialization
        #endregion Interface Implementation
        /// <summary>
        /// Forwards the refresh to every module group node found anywhere in the hierarchy.
        /// </summary>
        public void RefreshDataBindingsDomContentChanged()
        {
            foreach (var moduleGroupNode in ModuleGroups)
            {
                moduleGroupNode.RefreshDataBindingsDomContentChanged();
            }
        }
#region Manage Module Group Items
        public bool Rename(CaseInsensitiveString id, string newName)
        {
            TestSuiteEntry tsEntry;
            // An unknown id returns false. An exception thrown by the Name setter, for example
            // from the name checks, is swallowed and also returns false.
            if (Impl.EntryManager.TryGetValue(id, out tsEntry))
            {
                try
                {
                    tsEntry.Name = newName;
                    return true;
                }
                catch
                {
                    // nothing to do
                }
            }
            return false;
        }

        #region ITestSuiteEntryRootInternal Members

        public bool IsNameUsed<T>(string name, Opt<T> existing) where T : TestSuiteEntry
        {
            // Compares the name against every entry registered with the manager. The existing
            // entry is passed on to NamingRule unchanged.
            return NamingRule.IsNameUsed(name, existing, Impl.EntryManager.Values);
        }

        // This is out of ITestSuiteEntryRootInternal, so that new names can be determined
        public string GetNewUniqueName<T>(string name, Opt<T> existing) where T : TestSuiteEntry
        {
            return NamingRule.MakeUniqueName(name, existing, Impl.EntryManager.Values);
        }

        public string GetNewUniqueModuleGroupName()
        {
            // Starts from the NewModuleGroupName base, with no existing entry to exclude.
            return GetNewUniqueName(NewModuleGroupName, Opt<ModuleGroupNode>.None);
        }

        void ITestSuiteEntryRootInternal.CaptureChangeState()
        {
            CapturedChangeStateHash = Impl.ComputeChangeStateHash();
        }

        int ITestSuiteEntryRootInternal.ComputeChangeStateHash()
        {
            // The hash covers the entire serialized document, so any change that alters the XML
            // counts as a change of state.
            return ToXmlDoc().GetHashCode();
        }

        string ITestSuiteEntryRootInternal.ToMinimalXmlString()
        {
            // Produces unformatted XML, unlike the multiline output written by SaveToFile.
            return ToXmlDoc().ToXmlString(XmlFormattingMode.None);
        }

        #endregion

        internal void AddModuleGroup(ModuleGroupNode moduleGroupNode)
        {
            // Adds the node as a direct child of the table itself.
            TestSuiteEntry.AddChildInternal(moduleGroupNode);
        }

        #endregion

        #region Overrides

        protected internal override string DoGetFactoryIdentifier()
        {
            return "modulegroups";
        }
        
        protected override void ThrowIfNameNotOk(string value)
        {
            // Runs the generic name check with ModuleGroupTable as its type argument.
            ThrowIfNameNotOk<ModuleGroupTable>(value);
        }
        #endregion Overrides
    }
}
