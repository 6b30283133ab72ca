using System;
using Ranorex.Dex.Common.Types.Progress;

namespace Ranorex.Dex.Components.Domain
{
	/// <summary>
	/// The changed pause status of the job a remote agent executes.
	/// </summary>
	public class StatusEventArgs : EventArgs
	{
		public PauseStatus PauseStatus { get; set; }
	}
}
