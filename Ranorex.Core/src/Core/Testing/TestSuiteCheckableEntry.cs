using System;
using System.Windows.Forms;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// The check box state of a test suite entry that can be selected for a run (test case, smart folder).
    /// </summary>
    internal sealed class TestSuiteCheckableEntry : ICheckableEntry
    {
        private const string RunXmlNodeName = "testcontainer";

        private readonly TestSuiteEntry entry;
        private CheckState checkState = CheckState.Checked;

        public TestSuiteCheckableEntry(TestSuiteEntry entry)
        {
            if (entry == null) throw new ArgumentNullException("entry");
            this.entry = entry;
        }

        /// <summary>
        /// Gets the check state; setting it applies the check rules (descendants follow,
        /// ancestors are updated).
        /// </summary>
        public CheckState CheckState
        {
            get { return checkState; }
            set { SetCheckState(value, true); }
        }

        /// <summary>Sets the state of this entry only.</summary>
        public void SetCheckState(CheckState state)
        {
            checkState = state;
        }

        public void SetCheckState(CheckState state, bool notifyDescendands)
        {
            if (notifyDescendands)
                TestSuiteEntryCheckState.CheckStateRules(entry, state, true);
            else
                SetCheckState(state);
        }

        public XmlNode GetRunXMLNode(XmlNode parent)
        {
            var node = parent.CreateElement(RunXmlNodeName);
            node["id"] = entry.Id;
            node["name"] = entry.Name;
            return node;
        }
    }
}
