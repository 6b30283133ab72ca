using System;
using System.IO;
using System.Linq;
using System.Threading;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core.Recorder;
using Src.Gui.Dialogs.CreateSolution;
using Xunit;

namespace Ranorex.Sharpdevelop.Tests
{
    /// <summary>
    /// New recordings made from the add-in's recording template, as its "add new recording" command makes them once the
    /// name dialog is confirmed: every file starts with the template's id; the code generation registers a recording's
    /// id with its project item, and a recording added with an id that another recording of the solution has gets a
    /// fresh one. The core reads each back with its own id.
    /// </summary>
    public class NewFileTemplateTests : SolutionTest
    {
        [Fact]
        public void EachNewRecordingGetsItsOwnId()
        {
            Assert.NotNull(AddInHost.Loaded);
            AddInHost.OpenSolution(root, "Notes.txt", string.Empty);
            var project = ProjectService.OpenSolution.Projects.Single();
            var template = new FileTemplate(Path.Combine(SharpDevelopHelper.GetAlvoViaDir(), "Templates", "Files", "recorder.xft"));

            var first = AddNewRecording(template, project);
            var second = AddNewRecording(template, project);

            Assert.Equal("Recording2", second.Name);
            Assert.NotEqual(first.Id, second.Id);
        }

        // what ProjectUtil.AddNewProjectItems does after its name dialog; then waits for the code generation, as a run does
        private static RecordTable AddNewRecording(FileTemplate template, IProject project)
        {
            var model = new CreateFileViewModel(project, project.Directory, template);
            model.CreateFiles();
            var created = model.CreatedFiles.Single();
            var item = ProjectUtil.AddItemFromTemplateToProjectBrowser(project, created.Key, created.Value);

            for (int i = 0; i < 600 && (RecRepoCodeGenerator.Instance.Busy || RecorderUtil.GetRecordTableId(item).Length == 0 || !File.Exists(Path.ChangeExtension(item.FileName, ".cs"))); i++)
                Thread.Sleep(100);

            var recording = RecordTable.CreateFromFile(item.FileName);
            Assert.Equal(recording.Id.ToString(), RecorderUtil.GetRecordTableId(item));
            return recording;
        }
    }
}
