/*
 * Drives one process-wide switch of the repository a view content is bound to, either to another
 * repository file or to an embedded copy. Begin creates or re-enters the single active operation
 * held in a static field. TryBindToFile or TryEmbed then starts a chain of steps, and Dispose
 * finishes or cancels whatever is left and tears the operation down. Each step runs through
 * DoNextStep, which skips work once disposed and turns any exception into a failure and rollback.
 * Success, cancel and failure paths all end in OnFinished, which tells the view the switch is
 * complete.
 */
using System;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;

namespace Ranorex.Sharpdevelop
{
	internal class RepositoryBindingSwitchOperation : IDisposable
	{
		/// <summary>
		/// The operation in progress. Begin re-enters it for the same view and rejects other starts
		/// while it is set, and Dispose clears it.
		/// </summary>
		private static RepositoryBindingSwitchOperation activeSwitchOperation;

		private static RepositoryReferenceResolver RepoRefResolver
			= RepositoryReferenceResolver.Instance;

		/// <summary>
		/// Binding to a file passes through Resolving and then Resolved or Reloaded, while
		/// embedding goes straight on to Success or Canceled. OnFinished then sets Finished,
		/// overwriting Success, Canceled or Failed, and Dispose ends in Disposed.
		/// </summary>
		protected internal enum OperationState
		{
			None,
			Finished,
			Canceled,
			Failed,
			Resolving,
			Resolved,
			Success,
			Disposed,
			Reloaded,
		}

		private OperationState state = OperationState.None;
		/// <summary>
		/// Raised only by re-entrant Begin calls; the first Begin leaves it at 0, so one Begin
		/// followed by one Dispose takes it to -1 and tears down.
		/// </summary>
		private int refCount = 0;
		/// <summary>
		/// Stays true after OnFinished replaces Canceled or Failed with Finished, so later Try
		/// calls still return false.
		/// </summary>
		private bool failedOrCanceled = false;

		private AbstractViewContentWithRepository repoView;
		/// <summary>
		/// The DependentUponID from before Begin cleared it; only OnCancel writes it back.
		/// </summary>
		private string rollBackDependentUponID;

		private string repoFileName;
		private FileProjectItem resolvedRepoFpi;
		private Ranorex.Core.Repository.ElementRepository repoCopyToEmbed;

		private RepositoryBindingSwitchOperation ()
		{
		}

		/// <summary>
		/// True only while the operation has neither ended nor failed and the view is alive and has
		/// a project; otherwise the Try methods start no step.
		/// </summary>
		private bool InValidStartState
		{
			get
			{
				return ! failedOrCanceled
					&& state != OperationState.Finished
					&& state != OperationState.Disposed
					&& state != OperationState.Canceled
					&& state != OperationState.Failed
					&& repoView.HasProject
					&& ! repoView.DisposedOrDisposing;
			}
		}
		
		/// <summary>
		/// Acts only while some operation is active. A step left at Resolved is carried on through
		/// OnResolved. Any other unfinished state, including None when no Try call ran, goes
		/// through OnCancel, so DependentUponID is rolled back. Handlers and the static slot are
		/// released once refCount is at or below zero.
		/// </summary>
		public void Dispose ()
		{
			if ( activeSwitchOperation != null )
			{
				if ( LoggingService.IsTraceEnabled )
				{
					LoggingService.Trace ( "RepositoryBindingSwitchOperation.Dispose(): state = " + state.ToString() );
				}
				refCount --;
				
				if ( state == OperationState.Resolved )
				{
					LoggingService.Error ( "RepositoryBindingSwitchOperation is disposing before transition from OperationState.Resolved!" );
					DoNextStep ( OnResolved );
				}
				if ( state != OperationState.Finished )
				{
					LoggingService.Error ( "RepositoryBindingSwitchOperation is disposing before transition to OperationState.Finished!" );
					DoNextStep ( OnCancel );
				}
				if ( refCount <= 0 )
				{
					repoView.RepositoryEditor.RepositoryReloaded -= RepositoryEditor_RepositoryReloaded;
					repoView.RepositoryEditor.RepositoryEmbedded -= RepositoryEditor_RepositoryEmbedded;
					
					activeSwitchOperation = null;

					state = OperationState.Disposed;
					if ( LoggingService.IsTraceEnabled )
					{
						LoggingService.Trace ( "RepositoryBindingSwitchOperation.Dispose(): state = " + state.ToString() );
					}
				}
			}
		}
		
		#region Operation Factories

		/// <summary>
		/// Must run on the main thread. Returns null for a missing or disposing view.
		/// </summary>
		internal static RepositoryBindingSwitchOperation Begin ( AbstractViewContentWithRepository view )
		{
			if ( WorkbenchSingleton.InvokeRequired )
			{
				throw new Ranorex.RanorexException ( "RepositoryBindingSwitchOperation is only valid from the main thread." );
			}

			if ( view == null || view.DisposedOrDisposing )
			{
				return null;
			}

			if ( LoggingService.IsTraceEnabled )
			{
				var isReentrantCall = activeSwitchOperation != null;
				var existingState = isReentrantCall ? activeSwitchOperation.state : OperationState.None;
				LoggingService.DebugFormatted ( "RepositoryBindingSwitchOperation.Begin(): isReentrantCall = {0} : state = {1}", isReentrantCall, existingState );
			}

			// Re-entry for the same view shares the existing operation. A different view, or the
			// same view after Canceled or Failed, throws while the old operation is still active.
			if ( activeSwitchOperation != null
				&& activeSwitchOperation.repoView == view
				&& activeSwitchOperation.state != OperationState.Canceled
				&& activeSwitchOperation.state != OperationState.Failed )
			{
				activeSwitchOperation.refCount ++;
				return activeSwitchOperation;
			}
			else if ( activeSwitchOperation != null )
			{
				throw new Ranorex.RanorexException ( "Unable to start binding operation. The active binding operation can not be interrupted in its current state!" );
			}

			// make sure view and model are synchronized
			ProjectBrowserPad.Instance.ProjectBrowserControl.FindAndSelectFileNode (
				view.PrimaryFileName,
				view.Project );

			var switchOperation = new RepositoryBindingSwitchOperation();

			switchOperation.repoView = view;
			// Saves and clears the link to the dependent file; OnCancel restores the saved value
			// and re-resolves.
			switchOperation.rollBackDependentUponID = view.PrimaryFpi.DependentUponID;
			view.PrimaryFpi.DependentUponID = string.Empty;

			// These handlers let editor events mark Reloaded, or clear DependentUponID again,
			// while a step is running.
			view.RepositoryEditor.RepositoryReloaded += switchOperation.RepositoryEditor_RepositoryReloaded;
			view.RepositoryEditor.RepositoryEmbedded += switchOperation.RepositoryEditor_RepositoryEmbedded;
			activeSwitchOperation = switchOperation;
			
			return switchOperation;
		}

		#endregion Operation Factories

		/// <summary>
		/// Matches the file passed to TryBindToFile, ignoring case. Before that call repoFileName
		/// is null, so None is returned.
		/// </summary>
		internal static OperationState GetState ( string repoFileName )
		{
			if ( activeSwitchOperation != null
				&& activeSwitchOperation.repoFileName != null
				&& activeSwitchOperation.repoFileName.Equals ( repoFileName, StringComparison.OrdinalIgnoreCase ) )
			{
				return activeSwitchOperation.state;
			}
			else
			{
				return OperationState.None;
			}
		}

		internal static OperationState GetState ( AbstractViewContentWithRepository view )
		{
			if ( activeSwitchOperation != null
				&& activeSwitchOperation.repoView == view )
			{
				return activeSwitchOperation.state;
			}
			else
			{
				return OperationState.None;
			}
		}

		/// <summary>
		/// The name may be empty, in which case validation asks the user. Returns false once the
		/// operation has been canceled or has failed, including during this call.
		/// </summary>
		internal bool TryBindToFile ( string repoFilename )
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.TryBindToFile(string repoFilename) : state = " + state.ToString() );
			}

			if ( InValidStartState )
			{
				this.repoFileName = repoFilename;
				DoNextStep ( ValidateFileName );
			}

			return ! failedOrCanceled;
		}

		/// <summary>
		/// Returns false without changing state for a null item or an invalid start state. The
		/// string overload instead reports whether the operation has been canceled or has failed.
		/// </summary>
		internal bool TryBindToFile ( FileProjectItem newRepoFpi )
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.TryBindToFile(FileProjectItem newRepoFpi) : state = " + state.ToString() );
			}

			return newRepoFpi != null
				&& InValidStartState
				&& TryBindToFile ( newRepoFpi.FileName );
		}

		/// <summary>
		/// Embeds the stored repoCopyToEmbed, which stays null unless the other overload set it.
		/// </summary>
		internal bool TryEmbed ()
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.TryEmbed() : state = " + state.ToString() );
			}

			if ( InValidStartState )
			{
				DoNextStep ( OnEmbed );
			}

			return ! failedOrCanceled;
		}

		internal bool TryEmbed ( Core.Repository.ElementRepository repoCopyToEmbed )
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.TryEmbed(ElementRepository repoCopyToEmbed) : state = " + state.ToString() );
			}

			if ( InValidStartState )
			{
				this.repoCopyToEmbed = repoCopyToEmbed;
				DoNextStep ( OnEmbed );
			}

			return ! failedOrCanceled;
		}

		/// <summary>
		/// Steps are chained by nested calls, so one Try call runs the whole chain synchronously.
		/// An exception from a step, or from anything it calls, is logged and routed to HandleFail.
		/// </summary>
		private void DoNextStep ( Action nextStep )
		{
			try
			{
				if ( state != OperationState.Disposed )
				{
					nextStep();
				}
			}
			catch ( Exception e )
			{
				LoggingService.Error ( e );
				HandleFail();
			}
		}

		#region Switch Operation States

		/// <summary>
		/// Tells the view a switch has started, then loads a clone; a false result cancels and
		/// rolls back.
		/// </summary>
		private void OnEmbed()
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.OnEmbed() : state = " + state.ToString() );
			}

			OnRepositoryReloading();

			var success = repoView.RepositoryEditor.CloneAndLoadEmbeddedRepository ( repoCopyToEmbed );

			if ( success )
			{
				DoNextStep ( OnSucceeded );
			}
			else
			{
				DoNextStep ( OnCancel );
			}
		}

		private void OnSucceeded()
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.OnSucceeded() : state = " + state.ToString() );
			}

			state = OperationState.Success;
			DoNextStep ( OnFinished );
		}

		private void OnResolved()
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.OnResolved() : state = " + state.ToString() );
			}

			var success = LoadNewRepositoryFpi ( resolvedRepoFpi );

			if ( success )
			{
				DoNextStep ( OnSucceeded );
			}
			else
			{
				DoNextStep ( OnCancel );
			}
		}

		/// <summary>
		/// Resolving is set before the resolver runs because the RepositoryReloaded handler can
		/// change the state to Reloaded during resolution. In that case OnResolved and its explicit
		/// switch are skipped and the operation succeeds directly.
		/// </summary>
		private void OnResolve ()
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.OnResolve() : state = " + state.ToString() );
			}

			state = OperationState.Resolving;
			OnRepositoryReloading();

			// try to find existing fpi 
			var resolvedRepoResult = RepoRefResolver.TryResolveForRepositoryFileName (
				repoView.PrimaryFpi,
				repoFileName,
				false,
				ref resolvedRepoFpi,
				true );

			// Any result other than OK cancels, which restores the previous binding.
			if ( resolvedRepoResult == ResolveResult.OK )
			{
				if ( state == OperationState.Reloaded )
				{
					DoNextStep ( OnSucceeded );
				}
				else if ( state != OperationState.Disposed )
				{
					state = OperationState.Resolved;
					DoNextStep ( OnResolved );
				}
			}
			else
			{
				DoNextStep ( OnCancel );
			}
		}

		#endregion Switch Operation States

		#region Switch Operation State Actions

		/// <summary>
		/// An empty name opens the load dialog, which fills repoFileName; declining the dialog
		/// cancels. A name equal to the current one, compared exactly and case-sensitively, also
		/// cancels.
		/// </summary>
		private void ValidateFileName ()
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.ValidateFileName() : state = " + state.ToString() );
			}

			if ( string.IsNullOrEmpty ( repoFileName )
				&& ! repoView.RepositoryEditor.SaveAndShowLoadRepositoryDialog ( out repoFileName ) )
			{
				DoNextStep ( OnCancel );
			}
			else if ( repoView.RepositoryFileName == repoFileName )
			{
				DoNextStep ( OnCancel );
			}
			else
			{
				DoNextStep ( OnResolve );
			}
		}

		/// <summary>
		/// Sets Failed before cancelling, so OnCancel keeps Failed instead of Canceled. If the
		/// rollback itself throws, the operation is forced to Finished, disposed, and the exception
		/// is rethrown to the caller.
		/// </summary>
		private void HandleFail()
		{
			try
			{
				LoggingService.Error ( "RepositoryBindingSwitchOperation.HandleFail() : state = " + state.ToString() );
				state = OperationState.Failed;
				OnCancel();
			}
			catch ( Exception e )
			{
				LoggingService.Error ( e );
				state = OperationState.Finished;
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Restores DependentUponID and re-resolves references, then finishes the operation, and
		/// only after that reloads the primary file from disk.
		/// </summary>
		private void OnCancel()
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.OnCancel() : state = " + state.ToString() );
			}
			
			if ( state != OperationState.Failed )
			{
				state = OperationState.Canceled;
			}
			failedOrCanceled = true;

			// rollback
			repoView.PrimaryFpi.DependentUponID = rollBackDependentUponID;
			RepoRefResolver.TryResolve ( repoView.PrimaryFpi, false );
			
			DoNextStep ( OnFinished );
			repoView.PrimaryFile.ReloadFromDisk();
		}

		/// <summary>
		/// Clears the link again whenever the editor reports an embed during this operation.
		/// </summary>
		private void RepositoryEditor_RepositoryEmbedded ( object sender, EventArgs e )
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.RepositoryEditor_RepositoryEmbedded : state = " + state.ToString() );
			}

			repoView.PrimaryFpi.DependentUponID = string.Empty;
		}

		/// <summary>
		/// Marks that the editor reloaded; OnResolve checks for this value after resolving.
		/// </summary>
		private void RepositoryEditor_RepositoryReloaded ( object sender, EventArgs e )
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.RepositoryEditor_RepositoryReloaded : state = " + state.ToString() );
			}

			state = OperationState.Reloaded;
		}

		private void OnRepositoryReloading()
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.OnRepositoryReloading() : state = " + state.ToString() );
			}

			repoView.OnRepositorySwitchOperationStarted();
		}

		private void OnFinished()
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.OnFinished() : state = " + state.ToString() );
			}

			repoView.OnRepositorySwitchOperationComplete();
			state = OperationState.Finished;
		}

		/// <summary>
		/// Brings the view's window to the front before switching. A null item yields false, which
		/// leads to cancel.
		/// </summary>
		private bool LoadNewRepositoryFpi ( FileProjectItem newRepoFpi )
		{
			if ( LoggingService.IsTraceEnabled )
			{
				LoggingService.Trace ( "RepositoryBindingSwitchOperation.LoadNewRepositoryFpi() : state = " + state.ToString() );
			}

			if ( newRepoFpi != null )
			{
				repoView.WorkbenchWindow.SelectWindow();
				return repoView.RepositoryEditor.SwitchToRepository ( newRepoFpi.FileName );
			}
			return false;
		}

		#endregion Switch Operation State Actions
	}
}
