/*
 * Every diff part exposes an open-file command; structured parts add node, parent, multi-attribute
 * and text detail view models plus a header.
 */
using Ranorex.Mvvm.Commands;
using Ranorex.Tools.ViewModels.Implementations.Runtime;

namespace Ranorex.Tools.ViewModels.Interfaces
{
	internal interface IStructuredDiffPartVm : IDiffPartVm
	{
		NodeVm NodeViewModel { get; }
		ParentVm ParentViewModel { get; }
		MultiAttributeVm MultiAttributeViewModel { get; }
		TextDetailVm TextDetailViewModel { get; }
		string Header { get; }
	}

	public interface IDiffPartVm
	{
		DelegateCommand OpenFileCommand { get; }
	}
}
