/*
 * Opens the configuration dialog on the current configuration, with the recorder and repository
 * pages shown.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Common.Types;
using Ranorex.Controls;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	/// <summary>
	/// Opens the configuration dialog.
	/// </summary>
	public class StartSettingsDialog : AbstractCommand
	{
		/// <inheritdoc />
		public override void Run()
		{
			ConfigurationDialog configurationDialog = new ConfigurationDialog();
			configurationDialog.Config = Ranorex.Core.Configuration.Current;
			configurationDialog.ShowRecorderConfig = true;
			configurationDialog.ShowRepoConfig = true;
			// Only after OK, and only when a solution settings file is registered, a file-saved
			// notification is raised for that file.
			if (configurationDialog.ShowDialog(WorkbenchSingleton.MainWin32Window) == System.Windows.Forms.DialogResult.OK)
			{
				Ranorex.Core.Configuration.SolutionSettings.File.Map(delegate (AbsoluteFilePath sf)
				{
                    FileUtility.RaiseFileSaved(new FileNameEventArgs(sf.Value));
                });
			}
		}
	}
}
