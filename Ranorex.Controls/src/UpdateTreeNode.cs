using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Controls
{
	/// <summary>
	/// A model observer update node
	/// </summary>
	public abstract class UpdateTreeNode
	{
		#region Public Methods: Add/Remove observers
		/// <summary>
		/// Attach a child and bind it to the parent
		/// </summary>
		/// <param name="observer">update node observer</param>
		public void Attach(IUpdateNodeObserver observer)
		{
			if (observer == null)
				throw new System.ArgumentException("observer == null");

			if (observer.TreeModel == null)
				throw new System.ArgumentException("observer.TreeModel == null");

			observers.Add(observer);
			
			HashSet<IUpdateNodeObserver> refObservers;
			// Observers without a RefId are grouped under the empty Guid string.
			var refId = (observer.RefId == null) ? (CaseInsensitiveString)System.Guid.Empty.ToString() : observer.RefId;
			if (!observersLookUp.TryGetValue(refId, out refObservers))
			{
				observersLookUp[refId] = refObservers = new HashSet<IUpdateNodeObserver>();
			}
			refObservers.Add(observer);
			
			// Used as a set of models; the stored value is never read.
			treeModels[observer.TreeModel] = null;
		}
		
		/// <summary>
		/// Detach an update node
		/// </summary>
		/// <param name="observer">update node observer</param>
		public void Detach(IUpdateNodeObserver observer)
		{
			if (observers.Remove(observer))
			{
				var refId = (observer.RefId == null) ? (CaseInsensitiveString)System.Guid.Empty.ToString() : observer.RefId;
				// RefId must not change while attached; otherwise the key is missing and the
				// indexer throws.
				var list = observersLookUp[refId];
				list.Remove(observer);
				// Empty groups are dropped, so a lookup by id finds only attached observers.
				if (list.Count == 0)
				{
					observersLookUp.Remove(refId);
				}
			}
		}
		
		/// <summary>
		/// Detach a model bound to an update node
		/// </summary>
		/// <param name="model">A model on update node observer</param>
		public void DetachModel(RanorexTreeModel model)
		{
			// Iterates a copy because Detach removes from observers.
			foreach (var proxyTreeNode in new HashSet<IUpdateNodeObserver>(observers))
			{
				if (proxyTreeNode.TreeModel == model)
				{
					Detach(proxyTreeNode);
				}
			}
			
			// The model is removed even when no observer was bound to it.
			treeModels.Remove(model);
		}
		
		/// <summary>
		/// Clears all observers
		/// </summary>
		public virtual void Clear()
		{
			observersLookUp.Clear();
			observers.Clear();
			treeModels.Clear();
		}
		#endregion
		
		#region Public Methods: Update
		/// <summary>
		/// Notify listeners
		/// </summary>
		public void Notify()
		{
			// Update must not attach or detach observers, because changing the set breaks this
			// enumeration.
			foreach (var observer in observers)
			{
				observer.Update();
			}
		}
		#endregion
		
		#region Private/Protected Fields
		/// <summary>
		/// A set of all observers
		/// </summary>
		protected readonly ICollection<IUpdateNodeObserver> observers = new HashSet<IUpdateNodeObserver>();
		protected readonly IDictionary<CaseInsensitiveString, HashSet<IUpdateNodeObserver>> observersLookUp = new Dictionary<CaseInsensitiveString, HashSet<IUpdateNodeObserver>>();
		private readonly IDictionary<RanorexTreeModel, object> treeModels = new Dictionary<RanorexTreeModel, object>();
		#endregion
	}

}
