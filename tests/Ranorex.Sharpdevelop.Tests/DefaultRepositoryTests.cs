using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ICSharpCode.SharpDevelop.Project;
using Xunit;

namespace Ranorex.Sharpdevelop.Tests
{
    /// <summary>
    /// A project without a repository gets its default repository from the add-in's internal template (what the
    /// repository resolver asks for when a recording uses the project's default repository). The new repository opens
    /// as a new file in the repository editor, whose constructor runs the element engine's static constructor: the
    /// licence refusal (in force) stops it there. A default repository file already in the project's folder is added.
    /// </summary>
    public class DefaultRepositoryTests : SolutionTest
    {
        [Fact]
        public void ANewDefaultRepositoryOpensInTheRepositoryEditor()
        {
            Assert.NotNull(AddInHost.Loaded);
            AddInHost.OpenSolution(root, "Notes.txt", string.Empty);
            var project = ProjectService.OpenSolution.Projects.Single();

            var refusal = Assert.Throws<TargetInvocationException>(() => RepositoryUtil.GetOrAddDefaultRepository(project));

            Assert.Equal("LicensingSystem: clock tampered.", refusal.GetBaseException().Message);
            Assert.Contains("RepositoryPrimaryDisplayBinding.CreateContentForFile", refusal.StackTrace);
            Assert.Contains("ProjectUtil.SaveFile", refusal.StackTrace);
            Assert.Equal("Notes.txt", Assert.Single(project.Items.OfType<FileProjectItem>()).Include);
        }

        [Fact]
        public void TheDefaultRepositoryFileInTheProjectFolderIsAddedAsDefault()
        {
            Assert.NotNull(AddInHost.Loaded);
            AddInHost.OpenSolution(root, "Notes.txt", string.Empty);
            var project = ProjectService.OpenSolution.Projects.Single();
            File.WriteAllText(Path.Combine(project.Directory, "CalcTestsRepository.rxrep"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<repository id=\"d1e2f3a4-0000-4000-8000-000000000001\" name=\"CalcTestsRepository\">\n" +
                "  <codegen classname=\"CalcTestsRepository\" namespace=\"CalcTests\" />\n</repository>\n");

            var item = RepositoryUtil.GetOrAddDefaultRepository(project);
            for (int i = 0; i < 600 && RecRepoCodeGenerator.Instance.Busy; i++)
                Thread.Sleep(100);

            Assert.Equal(Path.Combine(project.Directory, "CalcTestsRepository.rxrep"), item.FileName);
            Assert.True(item.IsRepository);
            Assert.Contains("<projectdefaultrepository>" + item.IdGuid + "</projectdefaultrepository>", File.ReadAllText(project.FileName));
        }

        [Fact]
        public void ARepositoryWithTheGlobalIdStaysTheDefaultUnderItsNewId()
        {
            Assert.NotNull(AddInHost.Loaded);
            AddInHost.OpenSolution(root, "CalcTestsRepository.rxrep",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<repository id=\"d1e2f3a4-0000-4000-8000-000000000002\" name=\"CalcTestsRepository\">\n" +
                "  <codegen classname=\"CalcTestsRepository\" namespace=\"CalcTests\" />\n</repository>\n");
            var project = ProjectService.OpenSolution.Projects.Single();
            var item = project.Items.OfType<FileProjectItem>().Single();
            item.IdGuid = RepositoryUtil.GlobalRepositoryId;

            var newId = RepositoryUtil.FixLegacyRepoFpiId(item);

            Assert.NotEqual(RepositoryUtil.GlobalRepositoryId, newId);
            Assert.Contains("<projectdefaultrepository>" + newId + "</projectdefaultrepository>", File.ReadAllText(project.FileName));
        }
    }
}
