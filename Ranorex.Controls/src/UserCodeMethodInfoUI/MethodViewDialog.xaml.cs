/*
 * Shows a modal dialog that lets the user pick a user code method for a recording file, and
 * returns the choice. GetMethodSelectionFromUser builds the grouped method dictionary, then
 * creates the dialog with a view model over it and blocks in ShowDialog. Confirming by button or
 * by double-click sets DialogResult. OnClosed then copies the list's selection into
 * SelectedMethodToAdd. The view model lives in a static field, so each new dialog replaces the
 * previous dialog's model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Utils.Help;
using Ranorex.Common.Extensions;

namespace Ranorex.Controls.UserCodeMethodInfoUI
{
    internal partial class MethodViewDialog
    {
        internal static MethodViewModel vm;
        public UserCodeMethodInfo SelectedMethodToAdd { get; private set; }

        private MethodViewDialog(Dictionary<UserCodeClassInfo, List<UserCodeMethodInfo>> mergedMethodsDictionary, bool filterOnRepoArgs, string recordTableFileName)
        {
            // The filter header is an empty string when filtering on repository arguments is off.
            vm = new MethodViewModel(MethodViewResources.DescriptionDefaultText, mergedMethodsDictionary, BaseServices.Ide, recordTableFileName)
            {
                FilterArgumentHeaderText = filterOnRepoArgs
                    ? MethodViewResources.FilterArgumentHeaderText
                    : string.Empty
            };
            InitializeComponent();
            DataContext = vm;
        }

        internal static UserCodeMethodInfo GetMethodSelectionFromUser(string recordTableFileName, bool filterOnRepoArgs = false)
        {
            MethodViewDialog dialog = null;
            try
            {
                var mergedMethodsDictionary = CreateMergedDictionaryForLocalAndLibMethods(recordTableFileName, filterOnRepoArgs);
                dialog = new MethodViewDialog(mergedMethodsDictionary, filterOnRepoArgs, recordTableFileName)
                {
                    Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive)
                };
                dialog.ShowDialog();
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Owner = null;
                    // A confirmed method is flagged as picked from the library before it is
                    // returned. A cancelled dialog leaves SelectedMethodToAdd null, so the caller
                    // gets null.
                    if (dialog.SelectedMethodToAdd != null) dialog.SelectedMethodToAdd.IsSelectedFromLibrary = true;
                }
            }

            return dialog.SelectedMethodToAdd;
        }


        /// <summary>
        /// Groups method infos by class, then merges them. All non-external methods go into one
        /// entry under the local-and-derived label, while external test methods keep one entry per
        /// class. For example, methods A.x and B.y plus external C.z yield two keys: the local
        /// label with [x, y] and C with [z].
        /// </summary>
        internal static Dictionary<UserCodeClassInfo, List<UserCodeMethodInfo>> CreateMergedDictionaryForLocalAndLibMethods(string recordTableFileName, bool filterOnRepoArgs = false)
        {
            var localAndDropinDictionary = new Dictionary<UserCodeClassInfo, List<UserCodeMethodInfo>>();
            var externalToolDictionary = new Dictionary<UserCodeClassInfo, List<UserCodeMethodInfo>>();
            foreach (var item in UserCodeRecordItem.GetMethodInfos(recordTableFileName, filterOnRepoArgs, false))
            {
                UserCodeClassInfo key = new UserCodeClassInfo(item.Classname, item.ClassDocumentation);
                var assignedDictionary = item.IsExternalTestMethod
                    ? externalToolDictionary
                    : localAndDropinDictionary;
                assignedDictionary.GetOrAddNew(key).Add(item);
            }

            var mergedDictionary = new Dictionary<UserCodeClassInfo, List<UserCodeMethodInfo>>();

            if (localAndDropinDictionary.Count != 0)
            {
                // The merged entry takes the documentation of the first class that has a
                // non-inherited method. If no class has one, it uses an empty string.
                var localKey = new UserCodeClassInfo(MethodViewResources.LocalAndDerivedMethods, localAndDropinDictionary.FirstOrDefault(e => e.Value.Any(u => !u.IsInherited)).Key?.Documentation ??string.Empty);
                // Distinct removes method infos that compare equal across the flattened class
                // lists.
                mergedDictionary[localKey] = localAndDropinDictionary.SelectMany(entry => entry.Value).Distinct().ToList();
            }

            if (externalToolDictionary.Count != 0)
            {
                mergedDictionary = mergedDictionary.Union(externalToolDictionary).ToDictionary(d => d.Key, v => v.Value);
            }

            return mergedDictionary;
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // Cancelling or closing the window leaves DialogResult false or null, so the selection
            // is not read.
            if (base.DialogResult ?? false)
            {
                SelectedMethodToAdd = MethodListView.SelectedMethod;
            }
            base.OnClosed(e);
        }

        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.UserCodeLibrary);
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            ConfirmSelectionAndClose();
        }

        private void MethodListView_SelectedMethodDoubleClick(object sender, InputEventArgs e)
        {
            ConfirmSelectionAndClose();
        }

        private void ConfirmSelectionAndClose()
        {
            // OnClosed checks for DialogResult true before it copies the list selection.
            DialogResult = true;
            Close();
        }
    }
}
