/*
 * Copies a repository file from the test's Files folder into a temporary directory and loads it.
 * The test then renames the single item, saves, and reloads to confirm that the new name, the
 * path, the parent link and the code-gen class name are all kept.
 */
using System;
using System.IO;
using System.Linq;
using Ranorex.Core.Repository;
using Xunit;

namespace Ranorex.Core.Tests
{
    using Path = System.IO.Path;

    public class RepositoryFileTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxrep-" + Guid.NewGuid().ToString("N"));

        public RepositoryFileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LoadedRepositorySavesChangesBackToItsFile()
        {
            var file = Path.Combine(dir, "Plain.rxrep");
            // Working on a copy leaves the deployed sample file unchanged for later runs.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files", "Plain.rxrep"), file);

            var repo = ElementRepository.CreateFromFile(file);
            // The root must hold exactly one child, and it must be an app folder; Assert.Single
            // fails on zero children or on several.
            var app = Assert.IsType<RepositoryAppFolder>(Assert.Single(repo.RootFolder.Children));
            var item = Assert.Single(repo.AllItems);
            Assert.Equal("Calculator", app.Name);
            Assert.Equal("/form[@title='Calculator']//button[@text='1']", item.AbsolutePath.ToString());

            // (a new path would look up its capability in the element engine, whose start needs Windows)
            item.Name = "ButtonOne2";
            // No path is given, so the save writes back to the file the repository was loaded
            // from.
            Assert.True(repo.SaveToFile(false));

            var reloaded = ElementRepository.CreateFromFile(file);
            var saved = Assert.Single(reloaded.AllItems);
            Assert.Equal("ButtonOne2", saved.Name);
            Assert.Equal("/form[@title='Calculator']//button[@text='1']", saved.AbsolutePath.ToString());
            // Same is used, not Equal: the reloaded item's parent must be the very folder object
            // in the reloaded tree, so the links are rebuilt on load.
            Assert.Same(reloaded.RootFolder.Children.Single(), saved.ParentFolder);
            // The code-gen class name read from the file must survive the save.
            Assert.Equal("PlainRepository", reloaded.GeneratedCodeClassName);
        }
    }
}
