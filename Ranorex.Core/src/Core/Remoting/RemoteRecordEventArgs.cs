using System;
using Ranorex.Core.Recorder;
namespace Ranorex.Core.Remoting
{
	/// <summary>
	/// EventArgs that contain a RecordItem from a device.
	/// </summary>
	public class RemoteRecordEventArgs : EventArgs
	{
		/// <summary>
		/// Create a new RemoteRecordEventsArgs instance which wraps the passed RecordItem.
		/// </summary>
		/// <param name="recordItem">The record item to wrap.</param>
		/// <returns></returns>
		public RemoteRecordEventArgs(RecordItem recordItem)
		{
			this.RecordItem = recordItem;
		}

		/// <summary>
		/// The remote record item.
		/// </summary>
		/// <returns></returns>
		public RecordItem RecordItem { get; private set; }
	}
}
