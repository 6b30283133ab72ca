using System;
using Ranorex.Core;
using Ranorex.Core.Repository;
namespace Ranorex
{
	/// <summary>
	/// Adapter for AirWindow.
	/// </summary>
	[AdapterFilter(typeof(AirWindowFilter))]
	public class AirWindow : Adapter
	{
		/// <summary>Enables inheritance</summary>
		protected AirWindow(){}
		
		/// <summary>Creates a new adapter for the given element.
		/// <param name="element">The element used by this adapter.</param>
		/// </summary>
		public AirWindow(Ranorex.Core.Element element)
			: base(element)
		{
		}

		[RepositoryAttribute("appid")]
		public virtual string AppId
		{
			get
			{
				return GetAttributeValue<string>("appid");
			}
		}

		[RepositoryAttribute("type")]
		public virtual string Type
		{
			get
			{
				return GetAttributeValue<string>("type");
			}
		}

		protected override string[] RequiredCapabilities
		{
			get { return new[] { "airwindow" }; }
		}

		/// <summary>Implicit conversion from path to a <c>AirWindow</c>
		/// <param name="path">The path used in the conversion.</param>
		/// <returns>An instance of <c>AirWindow</c> using the element found at path.</returns>
		/// </summary>
		public static implicit operator AirWindow(String path)
		{
			return FromPath(path);
		}

		/// <summary>Creates a adapter using the element found at the given path.
		/// <param name="path">The path used for creation of the adapter.</param>
		/// </summary>
		public static AirWindow FromPath(String path)
		{
			return new AirWindow(Ranorex.Core.Element.FromPath(path));
		}

		/// <summary>Implicit conversion from a <c>Element</c> to a <c>AirWindow</c>
		/// <param name="element">The element used in the conversion.</param>
		/// <returns>An instance of <c>AirWindow</c> using given element.</returns>
		/// </summary>
		public static implicit operator AirWindow(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}

		/// <summary>Creates a adapter using the given element.
		/// <param name="element">The element used for creation of the adapter.</param>
		/// </summary>
		public static AirWindow FromElement(Ranorex.Core.Element element)
		{
			return new AirWindow(element);
		}

	}
}
