using ICSharpCode.SharpDevelop.Project;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	/// <summary>
	/// Keeps the referenced assemblies of the project's open recordings equal to the project's references
	/// (before a build; the replay sets them itself for a recording it runs).
	/// </summary>
	internal static class RxUpdateReferencesMonitor
	{
		internal static void UpdateAllRecFpiReferencedAssemblies(IProject project)
		{
			var referencedAssemblies = ProjectUtil.GetProjectAssemblyReferenceList(project, false);
			foreach (var recFpi in FpiUtil.FindAllRecFpis(project))
			{
				var recView = RecorderUtil.GetOpenedRecordingViewContent(recFpi.FileName);
				if (recView != null && recView.RecordTable != null)
				{
					recView.RecordTable.ReferencedAssemblies = referencedAssemblies;
				}
			}
		}
	}
}
