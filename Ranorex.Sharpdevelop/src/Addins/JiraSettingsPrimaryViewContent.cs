/*
 * Hosts a form-based settings editor for an opened file. The workbench calls Load to build a view
 * model from the stream and bind it to the view, and Save writes that view model back. Any
 * property change on the view model marks the file dirty. A navigation command lets the user
 * reopen the same file in the plain text editor, reusing a text view that is already open.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using ICSharpCode.AvalonEdit.AddIn;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Integrations.Jira.ViewModels;
using Ranorex.Integrations.Jira.Views;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Addins
{
    public sealed class JiraSettingsPrimaryViewContent : AbstractViewContent
    {
        readonly JiraSettingsView view;
        JiraSettingsViewModel viewModel;

        public override object Control => view;

        JiraSettingsPrimaryViewContent(OpenedFile file) : base(file)
        {
            view = new JiraSettingsView();
        }

        public static JiraSettingsPrimaryViewContent Create(OpenedFile file)
        {
            return new JiraSettingsPrimaryViewContent(file);
        }

        public override void Load(OpenedFile file, Stream stream)
        {
            // Detach from the previous view model so a reload doesn't leave the old one marking
            // the file dirty.
            if (viewModel != null)
                viewModel.PropertyChanged -= HandleViewModelPropertyChanged;

            try
            {
                viewModel = JiraSettingsViewModel.Load(stream);
            }
            catch (Exception e)
            {
                MessageService.ShowError(e.Message, StringParser.Parse("${res:FileUtilityService.ErrorWhileLoading}"));
                // On failure the field and the view's data context keep their previous values.
                return;
            }

            viewModel.PropertyChanged += HandleViewModelPropertyChanged;
            viewModel.Navigation = new JiraSettingsViewModel.NavigationHandler
            {
                StartManualEdit = new DelegateCommand(() => {
                    OpenManualEditinigView(FileName.Create(file.FileName));
                })
            };

            view.DataContext = viewModel;
        }

        public override void Save(OpenedFile file, Stream stream)
        {
            // Nothing is written when no view model was ever loaded.
            viewModel?.Save(stream);
        }

        void HandleViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PrimaryFile.MakeDirty();
        }

        void OpenManualEditinigView(FileName fileName)
        {
            // If the file is already open as a text view, focus that window instead of opening a
            // second one.
            if (FileService.IsOpened(fileName, typeof(AvalonEditViewContent)))
            {
                FileService.GetOpenedContent(fileName, typeof(AvalonEditViewContent))?.WorkbenchWindow?.SelectWindow();
                return;
            }

	        FileUtility.ObservedLoad(new NamedFileOperationDelegate(new FileService.LoadFileWrapper(new AvalonEditDisplayBinding(), true).Invoke), fileName);
        }
    }
}
