using System;
using System.Reflection;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Xunit;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// Editing a repository item's path in the Spy, as the maintenance-mode dialog runs it when a test's item is not
    /// found: the Spy edits the item of the test's repository, the user changes the path and presses the path
    /// editor's apply button, the dialog's handler applies the path to the item. (The Spy's element tree needs the
    /// element engine, which stops at the licence check here; the edit of the item's path does not.)
    /// </summary>
    public class SpyRepositoryEditTests
    {
        /// <summary>A test's repository as its generated code declares it: an application folder with one item.</summary>
        private class CalculatorFolder : RepoGenBaseFolder
        {
            public readonly RepoItemInfo ButtonOneInfo;

            public CalculatorFolder() : base("Calculator", "/form[@title='Calculator']", null, Duration.Zero, false, "c7d2e3f4-0000-4000-8000-000000000003")
            {
                ButtonOneInfo = new RepoItemInfo(this, "ButtonOne", RxPath.Parse(".//button[@text='1']"), Duration.Zero, null, "c7d2e3f4-0000-4000-8000-000000000004");
            }
        }

        private static SpyForm EditInSpy(RepoItemInfo item, out RxPath folderPath)
        {
            var spy = new SpyForm { StudioMode = true };
            spy.InitSpyForm();
            spy.ApplyPathRequested += (o, e) => spy.ApplyPathToEntry();
            folderPath = spy.EditRepositoryEntry(item, null);
            return spy;
        }

        private static void PressApply(SpyForm spy)
        {
            var applyButton = (Control)typeof(RxPathEditor).GetField("applyButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(spy.RxPathEditor);
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(applyButton, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void AppliedPathBecomesTheItemsPath()
        {
            var item = new CalculatorFolder().ButtonOneInfo;
            RxPath folderPath;
            using (var spy = EditInSpy(item, out folderPath))
            {
                Assert.True(spy.RepositoryEditMode);
                Assert.Equal("/form[@title='Calculator']", folderPath.ToString());
                Assert.Equal(item.AbsolutePath.ToString(), spy.RxPathEditor.Text);

                spy.CurrentPath = RxPath.Parse("/form[@title='Calculator']//button[@text='2']");
                PressApply(spy);

                Assert.Equal("/form[@title='Calculator']//button[@text='2']", item.AbsolutePath.ToString());
                spy.LeaveRepositoryEditMode();
                Assert.False(spy.RepositoryEditMode);
            }
        }

        [Fact]
        public void PathOutsideTheFoldersBasePathIsRefusedAndTheItemKeepsItsPath()
        {
            var item = new CalculatorFolder().ButtonOneInfo;
            var before = item.AbsolutePath.ToString();
            RxPath folderPath;
            using (var spy = EditInSpy(item, out folderPath))
            {
                spy.CurrentPath = RxPath.Parse("/form[@title='Notepad']//button[@text='2']");
                PressApply(spy);

                Assert.Equal(before, item.AbsolutePath.ToString());
                Assert.Contains("is no prefix", spy.StatusText);
                Assert.True(spy.RepositoryEditMode);
            }
        }
    }
}
