using System;
using Ranorex.Common.Types;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// An entry of the test suite tree (test case, smart folder, module, module group, ...).
    /// </summary>
    public abstract class TestSuiteEntry
    {
        private string name;

        internal TestSuiteEntry()
            : this(new CaseInsensitiveString(Guid.NewGuid()))
        {
        }

        internal TestSuiteEntry(CaseInsensitiveString id)
        {
            Id = id;
            name = string.Empty;
        }

        internal TestSuiteEntry(CaseInsensitiveString id, XmlNode node)
            : this(id)
        {
            name = node.Get(XmlAttributeNames.Name, string.Empty);
            if (node.HasChild(XmlNodeNames.Description))
                Comment = node.Child(XmlNodeNames.Description).InnerText;
        }

        /// <summary>Gets the id of the entry.</summary>
        public CaseInsensitiveString Id { get; }

        /// <summary>Gets or sets the name; a new name must be valid and unique where required.</summary>
        public string Name
        {
            get { return name; }
            set
            {
                ThrowIfNameNotOk(value);
                name = value;
            }
        }

        /// <summary>Sets the name without any checks.</summary>
        internal string NameInternal
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>Gets the name shown in the test suite view.</summary>
        public virtual string DisplayName
        {
            get { return Name; }
        }

        /// <summary>Gets or sets the description.</summary>
        public string Comment { get; set; }

        /// <summary>Gets the parent entry.</summary>
        public TestSuiteEntryContainer Parent { get; internal set; }

        private TestSuiteEntry testSuiteParent;

        /// <summary>
        /// Gets or sets the parent in the test suite; for the modules of a module group definition this is
        /// the module group (leaf) that runs them, otherwise it is <see cref="Parent"/>.
        /// </summary>
        internal TestSuiteEntry TestSuiteParent
        {
            get { return testSuiteParent ?? Parent; }
            set { testSuiteParent = value; }
        }

        /// <summary>Gets the test suite (or module group table) the entry belongs to.</summary>
        internal ITestSuiteEntryRoot Root
        {
            get { return this as ITestSuiteEntryRoot ?? Parent?.Root; }
        }

        /// <summary>Gets the index of the entry in its parent's children; -1 without parent.</summary>
        public int Index
        {
            get { return Parent == null ? -1 : Parent.Children.IndexOf(this); }
        }

        /// <summary>Returns the XML element name of the entry.</summary>
        protected internal abstract string DoGetFactoryIdentifier();

        /// <summary>Throws if <paramref name="value"/> cannot be the name of this entry.</summary>
        protected abstract void ThrowIfNameNotOk(string value);

        /// <summary>Throws if the name is empty or already used by another entry of type <typeparamref name="T"/>.</summary>
        protected void ThrowIfNameNotOk<T>(string value) where T : TestSuiteEntry
        {
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("The name must not be empty.", nameof(value));

            var root = Root as ITestSuiteEntryRootInternal;
            if (root != null && root.IsNameUsed(value, new Opt<T>(this as T)))
                throw new ArgumentException("The name '" + value + "' is already used.", nameof(value));
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
