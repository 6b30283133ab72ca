/*
 * Ties project updates to the workbench's lifetime: the handler is subscribed to
 * ProjectBindingService.ProjectLoaded when the workbench is created and removed when it unloads.
 * Meanwhile, each loaded project's event data goes to MsBuildProjectUtil.UpdateMsBuildProject.
 */
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Common;

namespace Ranorex.Addins
{
  /// <summary>
  /// Autostart command that updates each MSBuild project when it is loaded.
  /// </summary>
  internal class AddRxAssembliesAutostartCommand : AutostartCommandBase
  {
    protected override void OnWorkbenchCreated()
    {
      ProjectBindingService.ProjectLoaded += ProjectBindingService_ProjectLoaded;
    }
    protected override void OnWorkbenchUnloaded()
    {
      // Detaching stops the handler from firing for projects loaded after the workbench unloads.
      ProjectBindingService.ProjectLoaded -= ProjectBindingService_ProjectLoaded;
    }

    static void ProjectBindingService_ProjectLoaded(object sender, ProjectBindingService.ProjectLoadedEventArgs e)
    {
      MsBuildProjectUtil.UpdateMsBuildProject(e);
    }
  }
}
