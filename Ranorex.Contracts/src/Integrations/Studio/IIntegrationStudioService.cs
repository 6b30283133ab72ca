/*
 * Lets an integration work with the hosting studio: read the open solution, apply change sets, add
 * and remove solution folder items, save, show messages, status text and progress, and subscribe
 * to solution and project item events.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Common.Threading;

namespace Ranorex.Contracts.Integrations.Studio
{
	interface IIntegrationStudioService
	{
		ProjectType DefaultProjectType {get;set;}

		Opt<AbsoluteDirPath> GetCurrentlyOpenRxSolutionDirPath();

		Opt<RxSolution> GetCurrentlyOpenRxSolution();

		/// <summary>
		/// Applies a batch of studio changes while reporting string progress, and returns a
		/// dictionary keyed and valued by SuperId.
		/// </summary>
		Task<IReadOnlyDictionary<SuperId, SuperId>> ApplyChangesAsync(StudioChangeCollection changes, IntervalProgress<string> progress);

		void UpdateView();

		void AddToSolutionFolder(AbsoluteFilePath path);

		void RemoveFromSolutionFolder(string solutionItemName);

		void SaveCurrentSolution();

		event EventHandler SolutionClosed;
		void ShowErrorMessage(string caption, string message);
		event EventHandler<ProjectItemChangedEventArgs> ProjectItemAdded;
		event EventHandler<ProjectItemChangedEventArgs> ProjectItemRemoved;
		event EventHandler<ProjectItemChangedEventArgs> ProjectItemMoved;
		event EventHandler SolutionLoaded;
		void SafeThreadAsyncCall(Action action);
		/// <summary>
		/// The highlighted flag defaults to false when the caller omits it.
		/// </summary>
		void SetStatusBarMessage(string message, bool highlighted = false);
		IStudioProgressMonitor CreateProgressMonitor();
	}
}
