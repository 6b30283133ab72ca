using System;
using Ranorex.Core;
using Ranorex.Core.Repository;
namespace Ranorex
{
	/// <summary>
	/// Adapter for FlexObject.
	/// </summary>
	[AdapterFilter(typeof(FlexObjectFilter))]
	public class FlexObject : Adapter
	{
		/// <summary>Enables inheritance</summary>
		protected FlexObject(){}
		
		/// <summary>Creates a new adapter for the given element.
		/// <param name="element">The element used by this adapter.</param>
		/// </summary>
		public FlexObject(Ranorex.Core.Element element)
			: base(element)
		{
		}

		[RepositoryAttribute("flashversion")]
		public virtual string FlashVersion
		{
			get
			{
				return GetAttributeValue<string>("flashversion");
			}
		}

		[RepositoryAttribute("id")]
		public virtual string Id
		{
			get
			{
				return GetAttributeValue<string>("id");
			}
		}

		[RepositoryAttribute("movie")]
		public virtual string Movie
		{
			get
			{
				return GetAttributeValue<string>("movie");
			}
		}

		[RepositoryAttribute("ranorexlibversion")]
		public virtual string RanorexLibVersion
		{
			get
			{
				return GetAttributeValue<string>("ranorexlibversion");
			}
		}

		protected override string[] RequiredCapabilities
		{
			get { return new[] { "flexobject" }; }
		}

		/// <summary>Implicit conversion from path to a <c>FlexObject</c>
		/// <param name="path">The path used in the conversion.</param>
		/// <returns>An instance of <c>FlexObject</c> using the element found at path.</returns>
		/// </summary>
		public static implicit operator FlexObject(String path)
		{
			return FromPath(path);
		}

		/// <summary>Creates a adapter using the element found at the given path.
		/// <param name="path">The path used for creation of the adapter.</param>
		/// </summary>
		public static FlexObject FromPath(String path)
		{
			return new FlexObject(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>Implicit conversion from a <c>Element</c> to a <c>FlexObject</c>
		/// <param name="element">The element used in the conversion.</param>
		/// <returns>An instance of <c>FlexObject</c> using given element.</returns>
		/// </summary>
		public static implicit operator FlexObject(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>Creates a adapter using the given element.
		/// <param name="element">The element used for creation of the adapter.</param>
		/// </summary>
		public static FlexObject FromElement(Ranorex.Core.Element element)
		{
			return new FlexObject(element);
		}

	}
}
