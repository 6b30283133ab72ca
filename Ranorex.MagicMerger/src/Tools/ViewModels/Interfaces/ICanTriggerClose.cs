/*
 * Lets a view model signal through an event that it should close.
 */
using System;

namespace Ranorex.Tools.ViewModels.Interfaces
{
	interface ICanTriggerClose
	{
		event EventHandler CloseRequested;  
	}
}
