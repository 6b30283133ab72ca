/*
 * File-open dialog: set Multiselect, show it, then read the selection.
 */
namespace Ranorex.Integrations.Jira.Services
{
    internal interface IFileDialogService
    {
        string SelectedFile { get; }

        string[] SelectedFiles { get; }

        bool Multiselect { get; set; }

        bool? ShowDialog();
    }
}
