using System.Windows.Automation;

namespace Ranorex
{
  /// <summary>
  ///This type represents the UI Automation adapter target.
  ///<para />
  ///This means that all operations invoked on the object will target
  ///the UI Automation adapter provided by the element.
  /// </summary>
  public partial class UIAutomation : Adapter
  {
	    public virtual System.Windows.Automation.AutomationElement AutomationElement
	    {
	      get
	      {
	        return GetAttributeValue<System.Windows.Automation.AutomationElement>("automationelement");
	      }
	    }
  }
}
namespace Ranorex
{
	/// <summary>
	///This type represents the adapter for UIAutomation elements.
	/// </summary>
	public partial class UIAutomation
	{
		#region Initialization
		protected UIAutomation()
		{
		}
		
		/// <summary>
		/// Creates a new UIAutomation adapter for the provided element.
		/// </summary>
		public UIAutomation(Ranorex.Core.Element element) : base(element)
		{
		}
		#endregion
		
		public virtual string AcceleratorKey
		{
			get { return GetAttributeValue<string>("acceleratorkey"); }
		}
		public virtual string AccessKey
		{
			get { return GetAttributeValue<string>("accesskey"); }
		}
		public virtual string AutomationId
		{
			get { return GetAttributeValue<string>("automationid"); }
		}
		public virtual string ClassName
		{
			get { return GetAttributeValue<string>("classname"); }
		}
		public virtual string ControlType
		{
			get { return GetAttributeValue<string>("controltype"); }
		}
		public virtual string FrameworkId
		{
			get { return GetAttributeValue<string>("frameworkid"); }
		}
		public virtual string HelpText
		{
			get { return GetAttributeValue<string>("helptext"); }
		}
		public virtual bool IsContentElement
		{
			get { return GetAttributeValue<bool>("iscontentelement"); }
		}
		public virtual bool IsControlElement
		{
			get { return GetAttributeValue<bool>("iscontrolelement"); }
		}
		public virtual bool IsKeyboardFocusable
		{
			get { return GetAttributeValue<bool>("iskeyboardfocusable"); }
		}
		public virtual bool IsPassword
		{
			get { return GetAttributeValue<bool>("ispassword"); }
		}
		public virtual bool IsRequiredForForm
		{
			get { return GetAttributeValue<bool>("isrequiredforform"); }
		}
		public virtual string ItemStatus
		{
			get { return GetAttributeValue<string>("itemstatus"); }
		}
		public virtual string ItemType
		{
			get { return GetAttributeValue<string>("itemtype"); }
		}
		public virtual string LocalizedControlType
		{
			get { return GetAttributeValue<string>("localizedcontroltype"); }
		}
		public virtual string Name
		{
			get { return GetAttributeValue<string>("name"); }
		}
		public virtual int NativeWindowHandle
		{
			get { return GetAttributeValue<int>("nativewindowhandle"); }
		}
		public virtual System.Windows.Automation.OrientationType Orientation
		{
			get { return GetAttributeValue<System.Windows.Automation.OrientationType>("orientation"); }
		}
		public virtual int ProcessId
		{
			get { return GetAttributeValue<int>("processid"); }
		}
		
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "uiautomation" }; }
		}
		
		#region Launching
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomation">UIAutomation class</see> for the element on the specified path.
		/// </summary>
		public static implicit operator UIAutomation(string path)
		{
			return FromPath(path);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomation">UIAutomation class</see> for the element on the specified path.
		/// </summary>
		public static UIAutomation FromPath(string path)
		{
			return new UIAutomation(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomation">UIAutomation class</see> for the provided element.
		/// </summary>
		public static implicit operator UIAutomation(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomation">UIAutomation class</see> for the provided element.
		/// </summary>
		public static UIAutomation FromElement(Ranorex.Core.Element element)
		{
			return new UIAutomation(element);
		}
		#endregion
	}
}
