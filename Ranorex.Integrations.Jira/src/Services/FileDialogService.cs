/*
 * Wraps the Win32 open-file dialog and keeps the confirmed paths, which SelectedFile and
 * SelectedFiles read later.
 */
using Ranorex.Contracts.Integrations.Studio;
using Microsoft.Win32;

namespace Ranorex.Integrations.Jira.Services
{
    internal sealed class FileDialogService : IFileDialogService
    {
        private string[] _selectedFiles;

        public string SelectedFile
        {
            // Null until a dialog has been confirmed; after that, the first chosen path.
            get => _selectedFiles?[0];
        }

        public string[] SelectedFiles
        {
            get => _selectedFiles;
        }

        public bool Multiselect { get; set; }

        public bool? ShowDialog()
        {
            var openFileDialog = new OpenFileDialog() { Multiselect = Multiselect };
            bool? result = openFileDialog.ShowDialog();
            // A cancelled dialog leaves the earlier selection in place.
            if (result == true)
            {
                _selectedFiles = openFileDialog.FileNames;
            }
            return result;
        }
    }
}
