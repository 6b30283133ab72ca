using System.Collections.Generic;
using static Ranorex.Core.Recorder.RecordTable;

namespace Ranorex.Controls
{
	/// <summary>
	/// A recorder observer update node
	/// </summary>
	public class UpdateTreeNodeRecorder : UpdateTreeNode
	{
		#region Public Properties
		/// <summary>
		/// Gets an instance of an UpdateTreeNodeRecorder
		/// </summary>
		public static UpdateTreeNodeRecorder Instance
		{
			get
			{
			    // Created on first access. Clear empties its state but keeps the instance.
			    return instance ?? (instance = new UpdateTreeNodeRecorder());
			}
		}
		
		/// <summary>
		/// Caches record modes to have it available when reopening repositories
		/// </summary>
		public static readonly IDictionary<Core.CaseInsensitiveString, RecorderMode>
			RecordTableIdToMode = new Dictionary<Core.CaseInsensitiveString, RecorderMode>();

		public RecorderMode RecorderMode { get; set;}
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Clears all observers and states
		/// </summary>
		public override void Clear()
		{
	        base.Clear();
            // The static mode cache is cleared together with the observers.
            RecordTableIdToMode.Clear();
		}

	    /// <summary>
	    /// Unsubscribes the module from all observers and processes its queue.
	    /// </summary>
	    /// <param name="moduleGuid">The module unique hash.</param>
	    public void Remove(Core.CaseInsensitiveString moduleGuid)
		{
		    // The cached mode is removed even when no observer is registered under this id.
		    RecordTableIdToMode.Remove(moduleGuid);

			HashSet<IUpdateNodeObserver> refObservers;
			if (observersLookUp.TryGetValue(moduleGuid, out refObservers))
			{
				// Copied because Detach removes from this set and may drop the set from the
				// lookup.
				var observersCopy = new List<IUpdateNodeObserver>(refObservers);
				observersCopy.ForEach(Detach);
			}
		}
		#endregion
		
		#region Private Fields
		/// <summary>A static instance</summary>
		private static UpdateTreeNodeRecorder instance;
		#endregion
	}
}
