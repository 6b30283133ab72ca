/*
 * Hosts an ObjectRepositoryControl as the workbench view of an opened repository file and exposes
 * its editor and repository to the base class. Views are built only through Create, which
 * constructs the view, calls Init and sets the tab caption. Setting the loaded flag pushes the
 * view's read-only state into the editor. Once the view is loaded, the opened file's dirty flag
 * follows the repository's flag. UpdateDataBindingInfo refreshes the data binding pad from the
 * editor.
 */
using System;
using System.Windows;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls;
using Ranorex.Controls.Data.ViewModels;
using Ranorex.Core.Repository;
using Ranorex.Sharpdevelop;
using Ranorex.Sharpdevelop.RxDataBindingPad;

namespace RxObjectRepository
{
    /// <summary>
    /// This is a view content combining the contained repository control with the data binding info pad containing the data
    /// </summary>
    public sealed class RepositoryPrimaryViewContent
      : AbstractViewContentWithRepository, IHasDataBindingInfo
    {
        private readonly ObjectRepositoryControl control = new ObjectRepositoryControl();

        private RepositoryPrimaryViewContent(OpenedFile primaryFile)
            : base(primaryFile)
        {
        }

        public override object Control
        {
            get
            {
                return control;
            }
        }

        public override bool IsLoaded
        {
            get
            {
                return isLoaded;
            }
            // The editor's read-only state is copied from the view every time the loaded flag is
            // set, before the flag itself changes.
            protected set
            {
                RepositoryEditor.IsReadOnly = IsReadOnly;
                isLoaded = value;
            }
        }

        internal override RepositoryEditor RepositoryEditor
        {
            get { return control.RepositoryEditor; }
        }

        internal override ElementRepository Repository
        {
            get { return RepositoryEditor.Repository; }
        }

        internal override string RepositoryFileName
        {
            get { return PrimaryFileName; }
        }

        internal FileProjectItem RepositoryFpi
        {
            get
            {
                return ProjectService.FindFile(RepositoryFileName);
            }
        }

        public static RepositoryPrimaryViewContent Create(OpenedFile primaryFile)
        {
            RepositoryPrimaryViewContent view = new RepositoryPrimaryViewContent(primaryFile);
            view.Init();

            if (LoggingService.IsTraceEnabled) {
                LoggingService.Trace("New ObjectRepositoryPrimaryViewContent");
            }
            if (primaryFile == null) {
                throw new ArgumentNullException("primaryFile");
            }

            // Every view made here gets the same tab caption, whatever the file name.
            view.TabPageText = "Repository";
            return view;
        }

        public override void Dispose()
        {
            // IsDisposing is set before the base class disposes, and the hosted control is
            // disposed last.
            IsDisposing = true;
            base.Dispose();
            control.Dispose();
        }

        public void UpdateDataBindingInfo()
        {
            // While solution projects are still being loaded by the parser, the pad gets an empty
            // model instead of data from the editor.
            if (ParserService.LoadSolutionProjectsThreadRunning) {
                DataBindingPadViewModel.CreateEmptyDataBindingModel();
            }
            else {
                var editor = RepositoryEditor;
                editor?.UpdateDataBindingPadView();
            }
        }

        #region "MSAA" designer related
        internal override void UpdateIsDirty()
        {
            // Before loading finishes, the file's dirty flag is left as it is; afterwards it is
            // overwritten with the repository's flag.
            if (PrimaryFile != null && IsLoaded) {
                PrimaryFile.IsDirty = Repository.IsDirty;
            }
        }

        protected override void UpdateRepositoryIsDirty()
        {
            // Repository dirty changes go through the same loaded check as UpdateIsDirty.
            UpdateIsDirty();
        }
        #endregion
    }
}
