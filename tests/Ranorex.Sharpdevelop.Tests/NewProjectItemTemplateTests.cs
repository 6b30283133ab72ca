using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.SharpDevelop.Project;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Ranorex.Core.Testing;
using Src.Gui.Dialogs.CreateSolution;
using Xunit;

namespace Ranorex.Sharpdevelop.Tests
{
    /// <summary>
    /// A test suite, user code modules and the module group file made from the add-in's templates, as its "add new"
    /// commands make them once the name dialog is confirmed, each read back by the core: a new suite keeps the
    /// template's ids; each new user code module gets its own module GUID.
    /// </summary>
    public class NewProjectItemTemplateTests : SolutionTest
    {
        readonly IProject project;

        public NewProjectItemTemplateTests()
        {
            Assert.NotNull(AddInHost.Loaded);
            AddInHost.OpenSolution(root, "Notes.txt", string.Empty);
            project = ProjectService.OpenSolution.Projects.Single();
        }

        [Fact]
        public void ANewTestSuiteIsATestSuiteOfTheProject()
        {
            var item = AddNew(Path.Combine(SharpDevelopHelper.GetAlvoViaDir(), "Templates", "Files", "testsuite.xft"));

            var suite = TestSuite.CreateFromFile(item.FileName);

            Assert.Equal("TestSuite1", suite.Name);
            Assert.IsType<TestCaseNode>(suite.TestSuiteEntry);
            Assert.Contains(ProjectUtil.GetTestSuites(), s => s.FileName == item.FileName);
        }

        [Fact]
        public void EachNewUserCodeModuleHasItsOwnGuid()
        {
            // the path ProjectUtil.AddNewUserCodeModule takes to the template of the project's language
            var template = Path.Combine(SharpDevelopHelper.GetAlvoViaDir(), "Templates", "Files",
                ProjectUtil.GetLanguageTemplateFolderName(project.Language), ProjectUtil.CodeFileTemplate.UserCodeModule.FileName);
            var first = AddNew(template);
            var second = AddNew(template);

            var assembly = Compile(first.FileName, second.FileName);
            var guids = new[] { first, second }.Select(item =>
            {
                var type = assembly.GetType("CalcTests." + Path.GetFileNameWithoutExtension(item.FileName), true);
                var guid = type.GetCustomAttribute<TestModuleAttribute>().Guid;
                var factory = TestModuleActivator.ResolveFactoryMethod(guid, null, type, null, out var attribute);
                Assert.Equal(ModuleType.UserCode, attribute.ModuleType);
                Assert.IsType(type, factory());
                return guid;
            }).ToList();

            Assert.NotEqual(guids[0], guids[1]);
        }

        [Fact]
        public void ANewModuleGroupFileIsTheProjectsModuleGroups()
        {
            var item = AddNew(Path.Combine(SharpDevelopHelper.GetAlvoViaDir(), "Templates", "Files", "modulegroups.xft"));

            var table = ModuleGroupTable.CreateFromFile(item.FileName);

            Assert.Equal("ModuleGroups", table.Name);
            Assert.Empty(table.ModuleGroups);
            // the add-in finds a project's module groups by this extension
            Assert.Equal(".rxtmg", Path.GetExtension(item.FileName));
        }

        // what ProjectUtil.AddNewProjectItems does after its name dialog
        FileProjectItem AddNew(string templateFile)
        {
            var model = new CreateFileViewModel(project, project.Directory, new FileTemplate(templateFile));
            model.CreateFiles();
            var created = model.CreatedFiles.Single();
            return ProjectUtil.AddItemFromTemplateToProjectBrowser(project, created.Key, created.Value);
        }

        // the project's code as its build compiles it
        static Assembly Compile(params string[] files)
        {
            var compilation = CSharpCompilation.Create("CalcTests",
                files.Select(f => CSharpSyntaxTree.ParseText(File.ReadAllText(f), path: f)),
                new[] { typeof(object), typeof(ITestModule) }.Select(t => MetadataReference.CreateFromFile(t.Assembly.Location)),
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (var image = new MemoryStream())
            {
                var result = compilation.Emit(image);
                Assert.True(result.Success, string.Join("; ", result.Diagnostics));
                return Assembly.Load(image.ToArray());
            }
        }
    }
}
