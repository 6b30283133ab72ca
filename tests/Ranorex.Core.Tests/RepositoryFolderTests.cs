/*
 * Builds a repository with two app folders from inline XML, writes it to a temporary file, loads
 * it, and then tries to move Calculator's button into Notepad. The move must throw. Afterwards the
 * item must still be in Calculator, Notepad must be empty, and the repository must still list that
 * same single item.
 */
using System;
using System.IO;
using System.Linq;
using Ranorex.Core.Repository;
using Xunit;

namespace Ranorex.Core.Tests
{
    using Path = System.IO.Path;

    public class RepositoryFolderTests : IDisposable
    {
        /// <summary>
        /// There are two app folders with different base paths. Only Calculator holds an item, and
        /// that item's path starts with Calculator's base path, not with Notepad's.
        /// </summary>
        const string TwoApps = @"<?xml version=""1.0"" encoding=""utf-8""?>
<repository id=""c7d2e3f4-0000-4000-8000-000000000101"" name=""TwoApps"">
	<codegen classname=""TwoAppsRepository"" namespace=""TwoApps"" />
	<rootfolder id=""c7d2e3f4-0000-4000-8000-000000000102"" name=""Root"">
		<appfolder id=""c7d2e3f4-0000-4000-8000-000000000103"" name=""Calculator"" capname=""form"">
			<basepath>/form[@title='Calculator']</basepath>
			<item id=""c7d2e3f4-0000-4000-8000-000000000104"" name=""ButtonOne"" capname=""button"">/form[@title='Calculator']//button[@text='1']</item>
		</appfolder>
		<appfolder id=""c7d2e3f4-0000-4000-8000-000000000105"" name=""Notepad"" capname=""form"">
			<basepath>/form[@title='Notepad']</basepath>
		</appfolder>
	</rootfolder>
</repository>";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxfolder-" + Guid.NewGuid().ToString("N"));

        public RepositoryFolderTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RefusedMoveLeavesTheItemInItsFolder()
        {
            var file = Path.Combine(dir, "TwoApps.rxrep");
            File.WriteAllText(file, TwoApps);
            var repo = ElementRepository.CreateFromFile(file);
            // The folders are found by name and cast, so the test fails if either folder is
            // missing or appears twice.
            var calculator = (RepositoryFolder)repo.RootFolder.Children.Single(c => c.Name == "Calculator");
            var notepad = (RepositoryFolder)repo.RootFolder.Children.Single(c => c.Name == "Notepad");
            var item = calculator.Children.Single();

            // the button's path is not below Notepad's base path: the move is refused
            Assert.Throws<ArgumentException>(() => calculator.MoveChild(item, notepad));

            // Same checks identity: the refused move must not have replaced the item or created it
            // again.
            Assert.Same(item, calculator.Children.Single());
            Assert.Empty(notepad.Children);
            // AllItems must still hold exactly this one item, neither dropped nor doubled.
            Assert.Same(item, repo.AllItems.Single());
        }
    }
}
