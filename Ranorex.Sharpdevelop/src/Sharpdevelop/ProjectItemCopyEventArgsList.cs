using System;
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Ein spezialisierten Liste von ProjectItemCopyEventArgs Elementen
	/// Solche Listen kommen bei SD beim ClipboardProjectItemHandler vor wenn copy&amp;paste benutzt wird.
	/// Weiteres z.B bei den Klassen DuplicateProjectItemHandler oder TransformProjectItemHandler.
	/// </summary>
	public class ProjectItemCopyEventArgsList : List<ProjectItemCopyEventArgs>
	{
		// Diverse find Util Methoden fuer FileProjektItems
		#region FindAllTargetRecFpis/-Repo, FindAllSourceRecFpis/-Repo

		/// <summary>
		/// Suchet in der Gesamte Liste nach alle TargetRecFpis
		/// </summary>
		public List<ProjectItemCopyEventArgs> FindAllTargetRecFpis()
		{
			return FindAllFpis(pArgs => FpiUtil.IsTargetRecFpi(pArgs));
		}

		/// <summary>
		/// Suchet im uebergebener Projekt nach alle TargetRecFpis
		/// </summary>
		public List<ProjectItemCopyEventArgs> FindAllTargetRecFpis(IProject p)
		{
			return FindAllFpis(FpiUtil.IsTargetRecFpi, p);
		}

		/// <summary>
		/// Suchet in der Gesamte Liste nach alle SourceRecFpis
		/// </summary>
		public List<ProjectItemCopyEventArgs> FindAllSourceRecFpis()
		{
			return FindAllFpis(pArgs => FpiUtil.IsSourceRecFpi(pArgs));
		}

		/// <summary>
		/// Suchet im uebergebener Projekt nach alle SourceRecFpis
		/// </summary>
		public List<ProjectItemCopyEventArgs> FindAllSourceRecFpis(IProject p)
		{
			return FindAllFpis(FpiUtil.IsSourceRecFpi, p);
		}

		/// <summary>
		/// Suchet in der Gesamte Liste nach alle TargetRepoFpis
		/// </summary>
		public List<ProjectItemCopyEventArgs> FindAllTargetRepoFpis()
		{
			return FindAllFpis(pArgs => FpiUtil.IsTargetRepoFpi(pArgs));
		}

		/// <summary>
		/// Suchet im uebergebener Projekt nach alle TargetRepoFpis
		/// </summary>
		public List<ProjectItemCopyEventArgs> FindAllTargetRepoFpis(IProject p)
		{
			return FindAllFpis(FpiUtil.IsTargetRepoFpi, p);
		}

		/// <summary>
		/// Suchet in der Gesamte Liste nach alle SourceRepoFpis
		/// </summary>
		public List<ProjectItemCopyEventArgs> FindAllSourceRepoFpis()
		{
			return FindAllFpis(pArgs => FpiUtil.IsSourceRepoFpi(pArgs));
		}

		/// <summary>
		/// Suchet im uebergebener Projekt nach alle SourceRepoFpis
		/// </summary>
		public List<ProjectItemCopyEventArgs> FindAllSourceRepoFpis(IProject p)
		{
			return FindAllFpis(FpiUtil.IsSourceRepoFpi, p);
		}

		/// <summary>
		/// Suchet nach Eintrag dépendent von id
		/// </summary>
		public ProjectItemCopyEventArgs FindByDependentUponID(string idGuid)
		{
			return FindFpi(pArgs => IsDependentUponID(pArgs, idGuid));
		}

		/// <summary>
		/// Finds the single ProjectItemCopyEventArgs which refers to a source FileProjectItem
		/// which has the given id
		/// </summary>
		public ProjectItemCopyEventArgs FindSourceByID(string idGuid)
		{
			return FindFpi(
				pArgs => (IsProjectArgsValid(pArgs) && pArgs.SourceItem.IdGuid == idGuid)
			);
		}

		/// <summary>
		/// Finds the single ProjectItemCopyEventArgs which refers to a target FileProjectItem
		/// which has the given id
		/// </summary>
		public ProjectItemCopyEventArgs FindTargetByID(string idGuid)
		{
			return FindFpi(
				pArgs => (IsProjectArgsValid(pArgs) && pArgs.TargetItem.IdGuid == idGuid)
			);
		}

		/// <summary>
		/// Finds the single ProjectItemCopyEventArgs which refers to a source FileProjectItem
		/// which has the given fileName
		/// </summary>
		public ProjectItemCopyEventArgs FindSourceByFileName(string fileName)
		{
			return FindFpi(
				pArgs => IsProjectArgsItemEqualFileName(pArgs, pArgs.SourceItem, fileName)
			);
		}

		/// <summary>
		/// Finds the single ProjectItemCopyEventArgs which refers to a target FileProjectItem
		/// which has the given fileName
		/// </summary>
		public ProjectItemCopyEventArgs FindTargetByFileName(string fileName)
		{
			return FindFpi(
				pArgs => IsProjectArgsItemEqualFileName(pArgs, pArgs.TargetItem, fileName)
			);
		}

		#endregion

		#region Remove, RemoveSource, RemoveTarget

		/// <summary>
		/// Remove target fpi
		/// </summary>
		public bool RemoveTarget(FileProjectItem fpi)
		{
			return null == fpi || RemoveTarget(fpi.IdGuid);
		}

		/// <summary>
		/// Remove target mit gegebene id
		/// </summary>
		public bool RemoveTarget(string idGuid)
		{
			var pArgs = FindTargetByID(idGuid);
			if (null == pArgs)
				return true;

			return base.Remove(pArgs);
		}

		/// <summary>
		/// Remove fpis by object
		/// </summary>
		public bool Remove(FileProjectItem fpi)
		{
			return RemoveSource(fpi) & RemoveTarget(fpi);
		}

		/// <summary>
		/// Remove source fpi
		/// </summary>
		public bool RemoveSource(FileProjectItem fpi)
		{
			return null == fpi || RemoveSource(fpi.IdGuid);
		}

		/// <summary>
		/// Remove source mit id
		/// </summary>
		public bool RemoveSource(string idGuid)
		{
			var pArgs = FindSourceByID(idGuid);
			if (null == pArgs)
				return true;

			return base.Remove(pArgs);
		}

		/// <summary>
		/// Override, stellt Konsistenz in der Liste wird
		/// </summary>
		new public void Add(ProjectItemCopyEventArgs pArgs)
		{
			if (null == pArgs)
				return;

			RemoveSource(pArgs.SourceItem as FileProjectItem);
			RemoveTarget(pArgs.TargetItem as FileProjectItem);

			base.Add(pArgs);
		}

		#endregion

		#region new Find methods

		internal ProjectItemCopyEventArgs FindByID(string idGuid)
		{
			return FindSourceByID(idGuid) ?? FindTargetByID(idGuid);
		}

		/// <summary>
		/// Determines whether the given ProjectItemCopyEventArgs refers to files which are dependent
		/// upon the file with the given id.
		/// </summary>
		static bool IsDependentUponID(ProjectItemCopyEventArgs pArgs, string idGuid)
		{
			if (!IsProjectArgsValid(pArgs))
				return false;

			return pArgs.SourceItem.DependentUponID == pArgs.TargetItem.DependentUponID
				&& pArgs.SourceItem.DependentUponID == idGuid;
		}

		/// <summary>
		/// Checks whether the given ProjectItemCopyEventArgs are valid.
		/// </summary>
		/// <returns>True, iff neither of the source or target are null</returns>
		static bool IsProjectArgsValid(ProjectItemCopyEventArgs pArgs)
		{
			return null != pArgs && null != pArgs.TargetItem && null != pArgs.SourceItem;
		}

		/// <summary>
		/// Checks whether the filename of the given item equals the given fileName and the
		/// given ProjectItemCopyEventArgs are valid.
		/// </summary>
		static bool IsProjectArgsItemEqualFileName(ProjectItemCopyEventArgs pArgs, ProjectItem item,
			string fileName)
		{
			return IsProjectArgsValid(pArgs) && !String.IsNullOrEmpty(item.FileName)
				&& ICSharpCode.Core.FileUtility.IsEqualFileName(item.FileName, fileName);
		}

		List<ProjectItemCopyEventArgs> FindAllFpis(Func<ProjectItemCopyEventArgs, bool> check, IProject p)
		{
			return FpiUtil.FindAllFpis(this, check, p);
		}

		List<ProjectItemCopyEventArgs> FindAllFpis(Predicate<ProjectItemCopyEventArgs> predicate)
		{
			return FpiUtil.FindAllFpis(this, predicate);
		}

		ProjectItemCopyEventArgs FindFpi(Predicate<ProjectItemCopyEventArgs> predicate)
		{
			return FpiUtil.FindFpi(this, predicate);
		}
		#endregion
	}
}
