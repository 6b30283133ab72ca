using System.Diagnostics.CodeAnalysis;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex
{
	/// <summary>Represents a Ranorex QtWindow window</summary>
	public class QtWindow : Adapter
	{
		/// <summary>
		/// Wraps the window
		/// </summary>
		/// <param name="element">The window to wrap</param>
		public QtWindow(Ranorex.Core.Element element) : base(element) { }
		/// <summary>The &apos;appname&apos; attribute of the window. </summary>
		public virtual string AppName
		{
			get
			{
				return GetAttributeValue<string>("appname");
			}
		}
		/// <summary>The &apos;appversion&apos; attribute of the window. </summary>
		public virtual string AppVersion
		{
			get
			{
				return GetAttributeValue<string>("appversion");
			}
		}
		/// <summary>The &apos;currenttooltip&apos; attribute of the window. </summary>
		public virtual string CurrentTooltip
		{
			get
			{
				return GetAttributeValue<string>("currenttooltip");
			}
		}
		/// <summary>The &apos;qtversion&apos; attribute of the window. </summary>
		public virtual string QtVersion
		{
			get
			{
				return GetAttributeValue<string>("qtversion");
			}
		}
		/// <summary>The &apos;ranorexlibversion&apos; attribute of the window. </summary>
		public virtual string RanorexLibVersion
		{
			get
			{
				return GetAttributeValue<string>("ranorexlibversion");
			}
		}
		/// <summary>Protected constructor for dynamic initialization</summary>
		protected QtWindow() : base() { }
		/// <summary>Gets an array of all required capabilities for this adapter type.</summary>
		protected override string[] RequiredCapabilities
		{
			get
			{
				return new string[] { "qtwindow" };
			}
		}
		/// <summary>Tries to create the specified window as adapter based on the <see cref="Ranorex.QtWindow"/>.</summary>
		/// <param name="path">Repository path of the desired window.</param>
		[SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
		public static implicit operator Ranorex.QtWindow(string path)
		{
			return Ranorex.QtWindow.FromPath(path);
		}
		/// <summary>Tries to create the specified window as adapter based on the <see cref="Ranorex.QtWindow"/>.</summary>
		/// <param name="path">Repository path of the desired window.</param>
		/// <returns>new created instance.</returns>
		public static Ranorex.QtWindow FromPath(string path)
		{
			return new Ranorex.QtWindow(Ranorex.Core.Element.FromPath(path));
		}
		/// <summary>Tries to create the specified window as adapter based on the <see cref="Ranorex.QtWindow"/>.</summary>
		/// <param name="element">Element instance is used to initialize the adapter instance.</param>
		[SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
		public static implicit operator Ranorex.QtWindow(Ranorex.Core.Element element)
		{
			return Ranorex.QtWindow.FromElement(element);
		}
		/// <summary>Tries to create the specified window as adapter based on the <see cref="Ranorex.QtWindow"/>.</summary>
		/// <param name="element">Element instance is used to initialize the adapter instance.</param>
		/// <returns>New created instance.</returns>
		public static Ranorex.QtWindow FromElement(Ranorex.Core.Element element)
		{
			return new Ranorex.QtWindow(element);
		}
	}
}
