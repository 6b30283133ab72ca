/*
 * Design-time implementation of IConfigurationDialogViewModel that returns fixed values.
 * StartableProjects yields a new empty list on every read, and SelectedStartableProject is null.
 * The three command properties throw NotImplementedException when read.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.TestRun.DesignTime
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Input;
    using Mvvm.Commands;

    internal sealed class ConfigurationDialogDesignTimeViewModel : IConfigurationDialogViewModel
    {
        public IEnumerable<ProjSuiteTuple> StartableProjects => new List<ProjSuiteTuple>();

        public ProjSuiteTuple SelectedStartableProject => null;

        public string Username => "designer@company.example";

        public string TestRunId => "123";

        public IAsyncCommand RefreshExistingTestRunsCommand => throw new NotImplementedException();

        public ICommand CopyToClipboardCommand => throw new NotImplementedException();

        public ICommand CloseDialogCommand => throw new NotImplementedException();

        /// <inheritdoc />
        public string TestRunName => "TestSuiteName_SelectedRunConfigName";

        internal string CommandLineArgs => $"{this.StartableProjects} -testrail -truser={this.Username} -trpass=****";

        /// <summary>
        /// Because it starts with an empty handler, raising RequestClose never meets a null
        /// delegate.
        /// </summary>
        public event EventHandler RequestClose = (c, d) => { };
    }
}
