using System.Collections;
using System.Collections.Generic;

namespace Ranorex.Core
{
	/// <summary>
	/// List of technology limitations.
	/// </summary>
	/// <remarks>
	/// Duplicate limitations will not be added since they exist in dictionary as well as in this list.
	/// </remarks>
	[System.Serializable]
	internal sealed class TechnologyLimitationList : IList<TechnologyLimitation>
	{
		/// <summary>Get the number of elements contained in this limitation list.</summary>
		public int Count
		{
			get
			{
				return this.internalList.Count;
			}
		}

		/// <inheritdoc />
		public bool IsReadOnly
		{
			get
			{
				return this.internalList.IsReadOnly;
			}
		}

		/// <summary>Gets or sets the technology limitation of the current index position.</summary>
		/// <value>Technology limitation.</value>
		/// <remarks>This operator will not add a technology limitation.</remarks>
		public TechnologyLimitation this[int index]
		{
			get
			{
				return this.internalList[index];
			}
			set
			{
				if (IsNullOrAlreadyPresent(value))
				{
					return;
				}

				this.OnInsert(value);
				this.internalList[index] = value;
			}
		}

		/// <inheritdoc />
		public int IndexOf(TechnologyLimitation item)
		{
			return this.internalList.IndexOf(item);
		}

		/// <inheritdoc />
		public void Insert(int index, TechnologyLimitation item)
		{
			if (IsNullOrAlreadyPresent(item))
			{
				return;
			}

			this.OnInsert(item);
			this.internalList.Insert(index, item);
		}

		/// <inheritdoc />
		public void RemoveAt(int index)
		{
			this.internalList.RemoveAt(index);
		}

		/// <inheritdoc />
		public void Add(TechnologyLimitation item)
		{
			this.Insert(this.Count, item);
		}

		/// <inheritdoc />
		public void Clear()
		{
			this.internalList.Clear();
		}

		/// <inheritdoc />
		public bool Contains(TechnologyLimitation item)
		{
			return this.internalList.Contains(item);
		}

		/// <inheritdoc />
		public void CopyTo(TechnologyLimitation[] array, int arrayIndex)
		{
			this.internalList.CopyTo(array, arrayIndex);
		}

		/// <inheritdoc />
		public bool Remove(TechnologyLimitation item)
		{
			return this.internalList.Remove(item);
		}

		/// <inheritdoc />
		public IEnumerator<TechnologyLimitation> GetEnumerator()
		{
			return this.internalList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.internalList.GetEnumerator();
		}

		private void OnInsert(TechnologyLimitation item)
		{
			TechnologyLimitation.ReportLimitation(item);
		}

		private bool IsNullOrAlreadyPresent(TechnologyLimitation item)
		{
			return item == null || Contains(item);
		}

		#region Inner Data
		private readonly IList<TechnologyLimitation> internalList = new List<TechnologyLimitation>();
		#endregion
	}
}
