using System;

namespace Ranorex.Core.Repository
{
	/// <summary>
	/// Specify this attribute on an adapter property to name the element attribute it reads.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RepositoryAttributeAttribute : Attribute
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="name">Name of the element attribute.</param>
		public RepositoryAttributeAttribute(string name)
		{
			this.Name = name;
		}

		/// <summary>
		/// The name of the element attribute.
		/// </summary>
		public CaseInsensitiveString Name { get; private set; }
	}
}
