/*
 * Checks that a module renamed through the module browser's tree label editor keeps the new name.
 * The test adds a user-code module under a new project node and refreshes the tree model so the
 * node is shown. It selects the node, then begins the edit, sets the editor's text and commits, in
 * that order.
 */
using System;
using System.Linq;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Xunit;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// The module browser of the IDE: a module's name is edited in its tree.
    /// </summary>
    public class TestModuleBrowserTests
    {
        [Fact]
        public void RenamedModuleKeepsItsNewName()
        {
            using (var browser = new TestModuleBrowser())
            {
                var project = browser.AddProjectNode("Shop", Guid.NewGuid().ToString());
                var module = new ModuleBrowserModuleNode("EnterUser", (CaseInsensitiveString)Guid.NewGuid().ToString(), "EnterUser.cs", ModuleType.UserCode);
                project.AddNode(module, false);
                browser.NotifyTreeModel();
                Assert.True(browser.SelectNode(module, false));

                // Single fails the test if the tree has no editable node control or more than one.
                var label = browser.TvTestModuleBrowser.NodeControls.OfType<EditableControl>().Single();
                label.BeginEdit();
                browser.TvTestModuleBrowser.CurrentEditor.Text = "Login";
                label.EndEdit(true);

                Assert.Equal("Login", module.Name);
            }
        }
    }
}
