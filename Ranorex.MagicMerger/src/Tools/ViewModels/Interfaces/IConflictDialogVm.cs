namespace Ranorex.Tools.ViewModels.Interfaces
{
	/// <summary>
	/// Defines the functionality which a wizard step ViewModel for a page validator in a wizard has to expose.
	/// A ViewModel for a dialog with this interface expects to have the wizard's ViewModel as DataContext.
	/// </summary>
	interface IConflictDialogVm : ICanTriggerClose
	{
		/// <summary>
		/// Gets the ViewModel which holds the current view.
		/// </summary>
		object CurrentPage { get; }
	}
}
