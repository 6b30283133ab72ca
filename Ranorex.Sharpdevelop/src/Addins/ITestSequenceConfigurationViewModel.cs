/*
 * Describes a view model that offers startable projects, the selected one, a test sequence view
 * model and a run command, plus an event asking its view to close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls.Components.Controls;

namespace Ranorex.Addins
{
    internal interface ITestSequenceConfigurationViewModel
    {
        event EventHandler RequestClose;

        IEnumerable<IProject> StartableProjects { get; }

        IProject SelectedStartableProject { get; }

        ITestSequenceViewModel TestSequenceViewModel { get; }

        ICommand RunCommand { get; }
    }
}
