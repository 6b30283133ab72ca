using System;
using System.IO;
using System.Linq;
using Ranorex.Controls.Repository;
using Ranorex.Core;
using Xunit;

namespace Ranorex.Controls.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// The repository editor's load through its view model: the file that the open dialog names is read and
    /// becomes the edited repository. (The editor control asserts its product on the element engine in its
    /// constructor, and its tree model reads each entry's capability icon from the engine; both stop at the
    /// licence check here, so the test starts behind them, at the view model the editor hands the load to.)
    /// </summary>
    public class RepositoryEditorTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxrep-" + Guid.NewGuid().ToString("N"));

        public RepositoryEditorTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OpensTheRepositoryFileThatTheOpenDialogNames()
        {
            var file = Path.GetFullPath(Path.Combine("Files", "Plain.rxrep"));
            var viewModel = new RepositoryViewModel();
            viewModel.ShowLoadRepository += () => file;

            Assert.True(viewModel.LoadRepository());

            Assert.Equal("Plain", viewModel.Repository.Name);
            Assert.Equal(file, viewModel.Repository.FileName);
            var appFolder = Assert.Single(viewModel.Repository.RootFolder.Children);
            Assert.Equal("Calculator", appFolder.Name);
            Assert.Equal(new[] { "ButtonOne" }, ((Ranorex.Core.Repository.RepositoryFolder)appFolder).Children.Select(e => e.Name));
        }

        [Fact]
        public void MissingFileOrFileThatIsNoRepositoryIsRefusedAndTheOpenRepositoryStays()
        {
            var notARepository = Path.Combine(dir, "Suite.rxrep");
            File.WriteAllText(notARepository, "<testsuite />");
            var viewModel = new RepositoryViewModel();
            var before = viewModel.Repository;

            viewModel.ShowLoadRepository += () => Path.Combine(dir, "Missing.rxrep");
            Assert.Throws<RepositoryLoadException>(() => viewModel.LoadRepository());
            Assert.Same(before, viewModel.Repository);

            Assert.Throws<RanorexException>(() => viewModel.LoadRepositoryFromFile(notARepository));
            Assert.Same(before, viewModel.Repository);
        }
    }
}
