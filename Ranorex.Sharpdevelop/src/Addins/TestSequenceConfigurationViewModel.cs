/*
 * Backs a dialog that picks which startable project of the open solution to run, along with its
 * test sequence. Choosing a project saves it as the solution's startup project and builds a new
 * test-sequence view model for it. That child view model decides whether running is allowed: the
 * run command is enabled only while its error message is empty. Running asks the dialog to close,
 * then starts the selected project under the debugger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Common;
using Ranorex.Controls.Components.Controls;
using Ranorex.Controls.Dialogs;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    internal sealed class TestSequenceConfigurationViewModel : ViewModel, ITestSequenceConfigurationViewModel
    {
        public event EventHandler RequestClose;

        private readonly DelegateCommand runCommand;


        public TestSequenceConfigurationViewModel()
        {
            runCommand = new DelegateCommand(() =>
                                             {
                                                 RequestClose(this, EventArgs.Empty);
                                                 
                                                 ProjectUtil.ExecuteProject(selectedStartableProject,
                                                                            DebuggerService.RunWithDebugger,
                                                                            string.Empty);
                                             }, () => string.IsNullOrEmpty(TestSequenceViewModel.ErrorMessage));

            // Assigning through the property instead of the field makes the setter run, so a
            // test-sequence view model exists as soon as construction ends, even when no solution
            // is open and the value is null.
            SelectedStartableProject = ProjectService.OpenSolution?.StartupProject;
        }

        public IEnumerable<IProject> StartableProjects
        {
            get
            {
                var solution = ProjectService.OpenSolution;
                // Gives null, not an empty sequence, when no solution is open; the projects are
                // sorted by name for display.
                return solution?.Projects.Where(p => p.IsStartable).OrderBy(p => p.Name);
            }
        }

        public IProject SelectedStartableProject

        {
            get { return selectedStartableProject; }
            set
            {
                SetProperty(ref selectedStartableProject, value, "SelectedStartableProject");
                var solution = ProjectService.OpenSolution;
                // Keeps the solution's saved startup project in step with the dialog's choice.
                if (solution != null)
                    solution.Preferences.StartupProject = SelectedStartableProject;

                var testSequenceViewModel = new TestSequenceViewModel(SelectedStartableProject);

                // The command's enabled state depends on the child's error message, so any change
                // on the child makes the command check again.
                testSequenceViewModel.PropertyChanged += (_, __) => runCommand.RaiseCanExecuteChanged();
                
                TestSequenceViewModel = testSequenceViewModel;
            }
        }

        public ITestSequenceViewModel TestSequenceViewModel
        {
            get
            {
                return testSequenceViewModel;
            }
            private set
            {
                SetProperty(ref testSequenceViewModel, value, "TestSequenceViewModel");
            }
        }

       
        
        public ICommand RunCommand
        {
            get { return runCommand; }
        }


        IProject selectedStartableProject;
        private ITestSequenceViewModel testSequenceViewModel;
        
    }
}
