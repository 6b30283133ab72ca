using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// This class allows to run a ModuleGroup without having to bring it into another one.
    /// Can for example be used to have a module group in the same test suite with another context.
    /// </summary>
    public sealed class ModuleGroupLeaf : TestModuleLeaf, IRunnable
    {
        /// <summary>
        /// Constructor for a ModuleGroupLeaf, using a new GUID for the underlying ModuleGroup.
        /// </summary>
        public ModuleGroupLeaf() : base(Guid.NewGuid().ToCaseInsensitiveString())
        { }

        /// <summary>
        /// ModuleGroupLeaf constructor.
        /// </summary>
        /// <param name="id">ID of the ModuleGroupLeaf.</param>
        /// <param name="xmlNode">XmlNode of the ModuleGroupLeaf.</param>
        internal ModuleGroupLeaf(CaseInsensitiveString id, XmlNode xmlNode)
            : base(id, xmlNode)
        {
        }

        private static ModuleGroupNode HaxxActiveModuleGroupNode
        {
            get { return (TestReport.CurrentTestModuleGroupActivity as TestModuleGroupActivity)?.ActiveModuleGroupNode; }
            set
            {
                var currentTestModuleGroup = TestReport.CurrentTestModuleGroupActivity as TestModuleGroupActivity;
                if (currentTestModuleGroup != null)
                {
                    currentTestModuleGroup.ActiveModuleGroupNode = value;
                }
            }
        }

        private IList<string> testModuleGroupFiles;

        private IEnumerable<string> TestModuleGroupFiles
        {
            get
            {
                // the list of module group files is determined only once
                if (this.testModuleGroupFiles == null)
                {
                    string moduleGroupsDir = Paths.GetModuleGroupsExeDir(TestSuite.ContainerType);
                    this.testModuleGroupFiles = new List<string>(Directory.GetFiles(moduleGroupsDir, "*" + ModuleGroupTable.FileExtensionWithDot));
                }
                return this.testModuleGroupFiles;
            }
        }

        private ModuleGroupNode HaxxModuleGroupNode
        {
            get
            {
                ModuleGroupNode haxxModuleGroupNode = null;

                var lastActiveModuleGroupNode = HaxxActiveModuleGroupNode;
                if (lastActiveModuleGroupNode != null && lastActiveModuleGroupNode.Id == this.ModuleGuid)
                {
                    haxxModuleGroupNode = lastActiveModuleGroupNode;
                }

                if (haxxModuleGroupNode == null)
                {
                    haxxModuleGroupNode = TestSuiteEntryUtil.FindModuleGroupById(this.ModuleGuid, this.TestModuleGroupFiles);

                    if (haxxModuleGroupNode != null)
                    {
                        var newTable = new ModuleGroupTable((ModuleGroupTable)haxxModuleGroupNode.Root);
                        haxxModuleGroupNode = haxxModuleGroupNode.CreateCopyWithoutOwner();
                        newTable.AddModuleGroup(haxxModuleGroupNode);
                    }
                }

                HaxxActiveModuleGroupNode = haxxModuleGroupNode;
                return haxxModuleGroupNode;
            }
        }

        /// <summary>
        /// Executes the referenced module group.
        /// </summary>
        /// <param name="parentDataContext">The parent data context.</param>
        /// <param name="childSkip">If set to <c>true</c> [child skip].</param>
        public override TestResult Run(DataContext parentDataContext, bool childSkip)
        {
            if (childSkip || !Enabled)
            {
                return TestResult.Skipped;
            }
            
            using (ActivityContext.Begin(Activity = new TestModuleGroupActivity(DisplayName, Comment)))
            {
                try
                {
                    if (this.HaxxModuleGroupNode == null) throw new RanorexException("The module group '" + Name +
                                                                                     "' (with ID { " + ModuleGuid +
                                                                                     " }) could not be found. You may be missing a project or an assembly reference.");
                    return this.HaxxModuleGroupNode.Run(parentDataContext, false, this);
                }
                catch (Exception ex)
                {
                    return TestRunHelper.HandleError(ex);
                }; 
            };  
        }

        /// <summary>
        /// Gets the factory identifier for this class.
        /// </summary>
        protected internal override string DoGetFactoryIdentifier()
        {
            return "modulegroup";
        }
    }
}
