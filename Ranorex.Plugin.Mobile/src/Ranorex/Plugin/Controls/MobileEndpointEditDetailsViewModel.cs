/*
 * Holds the endpoint info that the edit view works on and the action it calls to navigate back,
 * both fixed at construction.
 */
using System;
using Ranorex.Core.Remote;
using Ranorex.Mvvm;

namespace Ranorex.Plugin.Controls
{
	internal class MobileEndpointEditDetailsViewModel : ViewModel
	{
		public MobileEndpointEditDetailsViewModel(IEndpointInfo info, Action navigateBack)
		{
			Info = info;
			NavigateBack = navigateBack;
		}

		public IEndpointInfo Info { get; }

		public Action NavigateBack { get; }
	}
}
