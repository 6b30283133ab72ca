/*
 * Pad that hosts the data-binding view control and keeps it in step with the workbench's active
 * content. It listens to workbench content changes only while a solution is open. It subscribes at
 * construction if a solution is already open and again after solution initialization. It
 * unsubscribes when the solution closes, which also empties the view. Active content that supplies
 * data-binding info updates the view itself; other content empties it, except when the pad itself
 * becomes active.
 */
namespace Ranorex.Addins;

using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls.Data.Views;
using Ranorex.Sharpdevelop.RxDataBindingPad;
using System;

internal sealed class RxDataBindingPad : AbstractPadContent {
	private readonly object padControl;

	public override object Control {
		get => this.padControl;
	}

	public RxDataBindingPad()
	{
		this.padControl = DataBindingViewService.CreateDataBindingPadControl();

		FileService.SolutionInitCompleted += new System.EventHandler(this.FileService_SolutionInitCompleted);
		ProjectService.SolutionClosing += this.ProjectService_SolutionClosing;

		if (ProjectService.OpenSolution != null) {
			this.SubscribeToWorkbenchEvents();
		}
	}

	internal static void UpdateDataBindingForActiveContent()
	{
		var activeContent = WorkbenchSingleton.Workbench.ActiveContent;
		var hasDataBinding = activeContent as IHasDataBindingInfo;
		if (hasDataBinding != null) {
			hasDataBinding.UpdateDataBindingInfo();
		} else if (!(activeContent is RxDataBindingPad)) {
			DataBindingViewService.UpdateEmptyDataBindingView();
		}
	}

	private void FileService_SolutionInitCompleted(object sender, System.EventArgs e)
	{
		this.SubscribeToWorkbenchEvents();
		RxDataBindingPad.UpdateDataBindingForActiveContent();
	}

	private void ProjectService_SolutionClosing(object sender, System.EventArgs e)
	{
		this.UnsubscribeFromWorkbenchEvents();
		DataBindingViewService.UpdateEmptyDataBindingView();
	}

	private void SubscribeToWorkbenchEvents()
	{
		// Unsubscribing first keeps handlers from being attached twice when both the constructor
		// and SolutionInitCompleted subscribe.
		this.UnsubscribeFromWorkbenchEvents();
		WorkbenchSingleton.Workbench.ActiveContentChanged += this.WorkbenchActiveContentChanged;
		WorkbenchSingleton.Workbench.ActiveViewContentChanged += this.WorkbenchActiveViewContentChanged;
	}

	private void UnsubscribeFromWorkbenchEvents()
	{
		WorkbenchSingleton.Workbench.ActiveContentChanged -= this.WorkbenchActiveContentChanged;
		WorkbenchSingleton.Workbench.ActiveViewContentChanged -= this.WorkbenchActiveViewContentChanged;
	}

	private void WorkbenchActiveContentChanged(object sender, System.EventArgs e)
	{
		UpdateDataBindingForActiveContent();
	}

	private void WorkbenchActiveViewContentChanged(object sender, System.EventArgs e)
	{
		// The view is emptied only when no view content remains active.
		if (WorkbenchSingleton.Workbench.ActiveViewContent == null) {
			DataBindingViewService.UpdateEmptyDataBindingView();
		}
	}
}
