using System.Windows.Forms;
using Ranorex.Core.Data;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
	/// <summary>
	/// Represents a checkable folder node of the test suite.
	/// </summary>
	public class CheckableFolderNode : FolderNode, ICheckableEntryHost, ISerializableCloneInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CheckableFolderNode"/> class.
		/// </summary>
        public CheckableFolderNode ()
        {
            CheckableEntry = new TestSuiteCheckableEntry (this);
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckableFolderNode"/> class.
        /// </summary>
        /// <param name="id">Test suite entry Id.</param>
        /// <param name="node">XML node.</param>
        internal CheckableFolderNode (CaseInsensitiveString id, XmlNode node) : base(id, node)
        {
            CheckableEntry = new TestSuiteCheckableEntry (this);
        }

        /// <summary>
        /// Gets the checkable entry holding the check state.
        /// </summary>
        /// <value>The checkable entry.</value>
        [System.ComponentModel.Browsable (false)]
        public ICheckableEntry CheckableEntry { get; }

        /// <summary>
        /// Run this container and all of its children.
        /// </summary>
        /// <returns><c>TestResult.Skipped</c> if the folder is unchecked;
        /// otherwise the result of the container run.</returns>
        /// <remarks>
        /// <para>
        /// The container node is responsible for invoking the <see cref="TestSuiteEntry.Run"/>
        /// method of each of its children when the container itself is executed
        /// </para>
        /// </remarks>
        /// <overloads> 
        /// <summary>
        /// Run this container and all of its children.
        /// </summary>
        /// </overloads>
        public override TestResult Run(DataContext parentDataContext, bool childSkip)
        {
            // Only an explicit Unchecked state skips the folder; any other check state runs the
            // folder and its children as usual.
            if (CheckableEntry.CheckState == CheckState.Unchecked)
            {
                return TestResult.Skipped;
            }
            return base.Run(parentDataContext, childSkip);
        }

        void ISerializableCloneInfo.SerializeCloneInfo (XmlNode node)
        {
            // Stores the check state only for copies, so a pasted folder keeps its checkbox state.
            node.Set ("checkstate", CheckableEntry.CheckState);
        }

        void ISerializableCloneInfo.DeSerializeCloneInfo (XmlNode node, ITestSuiteEntryRoot __owner)
        {
            // If the attribute is missing, the current check state is kept as the fallback value.
            CheckableEntry.SetCheckState (node.Get ("checkstate", CheckableEntry.CheckState));    
        }

        /// <summary>
        /// Gets the entry factory identifier.
        /// </summary>
        /// <returns>The factory identifier.</returns>
        protected internal override string DoGetFactoryIdentifier()
        {
            // The serializer uses this string as the XML element name for the folder.
            return "folder";
        }
	}
}
