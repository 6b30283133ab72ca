using System;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// Specify this attribute on an adapter class to name the filter type that belongs to the adapter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class AdapterFilterAttribute : Attribute
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="filterType">Type of the adapter's filter.</param>
		public AdapterFilterAttribute(Type filterType)
		{
			this.FilterType = filterType;
		}

		/// <summary>
		/// The type of the adapter's filter.
		/// </summary>
		public Type FilterType { get; private set; }
	}
}
