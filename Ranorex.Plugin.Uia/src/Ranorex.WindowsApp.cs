using System;

namespace Ranorex
{
	/// <summary>
	///This type represents the adapter for WindowsApp elements.
	/// </summary>
	public class WindowsApp : Adapter
	{
		#region Initialization
		protected WindowsApp()
		{
		}
		
		/// <summary>
		/// Creates a new WindowsApp adapter for the provided element.
		/// </summary>
		public WindowsApp(Ranorex.Core.Element element) : base(element)
		{
		}
		#endregion
		
		public virtual string AppFamilyName
		{
			get { return GetAttributeValue<string>("appfamilyname"); }
		}
		public virtual string AppFrameTitle
		{
			get { return GetAttributeValue<string>("appframetitle"); }
		}
		public virtual string AppId
		{
			get { return GetAttributeValue<string>("appid"); }
		}
		public virtual string AppPath
		{
			get { return GetAttributeValue<string>("apppath"); }
		}
		public virtual string AppPublisher
		{
			get { return GetAttributeValue<string>("apppublisher"); }
		}
		public virtual Version AppVersion
		{
			get { return GetAttributeValue<Version>("appversion"); }
		}
		public virtual string PackageName
		{
			get { return GetAttributeValue<string>("packagename"); }
		}
		
		public virtual void AppDisableDebugging()
		{
			Element.InvokeAction("appdisabledebugging");
		}
		public virtual void AppEnableDebugging()
		{
			Element.InvokeAction("appenabledebugging");
		}
		
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "windowsapp" }; }
		}
		
		#region Launching
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.WindowsApp">WindowsApp class</see> for the element on the specified path.
		/// </summary>
		public static implicit operator WindowsApp(string path)
		{
			return FromPath(path);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.WindowsApp">WindowsApp class</see> for the element on the specified path.
		/// </summary>
		public static WindowsApp FromPath(string path)
		{
			return new WindowsApp(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.WindowsApp">WindowsApp class</see> for the provided element.
		/// </summary>
		public static implicit operator WindowsApp(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.WindowsApp">WindowsApp class</see> for the provided element.
		/// </summary>
		public static WindowsApp FromElement(Ranorex.Core.Element element)
		{
			return new WindowsApp(element);
		}
		#endregion
	}
}
