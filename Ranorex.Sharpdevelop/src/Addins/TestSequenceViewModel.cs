/*
 * Loads a project's test sequence into a list of run parameters and mirrors it with one row view
 * model per entry, in the same order. Each row's move-up and move-down actions call Move, which
 * shifts the entry by the same index in both collections so they stay aligned. Move then
 * recomputes which rows can move. Saving hands the reordered list back to RxTestingUtil. Without a
 * project nothing is loaded or saved, and ErrorMessage explains why; it also reports an empty
 * sequence.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls.Components.Controls;
using Ranorex.Core.Testing;
using Ranorex.Mvvm;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    /// <summary>
    /// The test sequence of a project: its test suites in run order, each with its run configuration;
    /// saving writes the project's test sequence file.
    /// </summary>
    internal sealed class TestSequenceViewModel : ViewModel, ITestSequenceViewModel
    {
        private readonly IProject project;
        private readonly ObservableCollection<TestSuiteRunParameters> sequence;

        public TestSequenceViewModel(IProject project)
        {
            this.project = project;
            TestSuiteRunParameterViewModels = new ObservableCollection<ITestSuiteRunParametersViewModel>();
            // A null project gives an empty sequence instead of a lookup, so the loop below adds
            // no rows.
            sequence = new ObservableCollection<TestSuiteRunParameters>(project == null ? Enumerable.Empty<TestSuiteRunParameters>() : RxTestingUtil.GetTestSequence(project));

            if (project == null)
                ErrorMessage = "No startable project is selected.";
            else if (sequence.Count == 0)
                ErrorMessage = "The project has no test suite to run.";

            foreach (var parameters in sequence)
                TestSuiteRunParameterViewModels.Add(CreateViewModel(parameters));
            UpdateMoveStates();
        }

        public ObservableCollection<ITestSuiteRunParametersViewModel> TestSuiteRunParameterViewModels { get; }

        public string ErrorMessage { get; }

        public void SaveCurrentConfiguration()
        {
            if (project != null)
                RxTestingUtil.UpdateTestSequence(project, sequence);
        }

        private ITestSuiteRunParametersViewModel CreateViewModel(TestSuiteRunParameters parameters)
        {
            // The move callbacks capture the parameters object, not an index, so each Move looks
            // up the entry's current position after earlier moves.
            return new TestSuiteRunParametersViewModel(parameters, _ => Move(parameters, -1), _ => Move(parameters, 1))
            {
                RunConfigurations = GetRunConfigurationNames(parameters.TestSuite)
            };
        }

        private string[] GetRunConfigurationNames(string testSuiteName)
        {
            // A suite file matches when its name without extension equals the suite name, so
            // "Login" matches a file named Login with any extension; no match or a missing file
            // gives an empty list of run configurations.
            var file = project.GetTestSuites().FirstOrDefault(f => Path.GetFileNameWithoutExtension(f.FileName) == testSuiteName);
            if (file == null || !File.Exists(file.FileName))
                return new string[0];
            return TestSuite.CreateFromFile(file.FileName).RunConfigurations.Select(c => c.Name).ToArray();
        }

        private void Move(TestSuiteRunParameters parameters, int offset)
        {
            var index = sequence.IndexOf(parameters);
            // Both collections get the same move so row i always shows sequence entry i; for
            // example, with three entries, moving the first one down swaps indices 0 and 1 in
            // each.
            sequence.Move(index, index + offset);
            TestSuiteRunParameterViewModels.Move(index, index + offset);
            UpdateMoveStates();
        }

        private void UpdateMoveStates()
        {
            // Only the first row cannot move up and only the last cannot move down; a single row
            // can do neither.
            for (var i = 0; i < TestSuiteRunParameterViewModels.Count; i++)
            {
                TestSuiteRunParameterViewModels[i].CanMoveUp = i > 0;
                TestSuiteRunParameterViewModels[i].CanMoveDown = i < TestSuiteRunParameterViewModels.Count - 1;
            }
        }
    }
}
