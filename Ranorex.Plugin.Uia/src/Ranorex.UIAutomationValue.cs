using System.Windows.Automation;

namespace Ranorex
{
	/// <summary>
	///This type represents the adapter for UIAutomationValue elements.
	/// </summary>
	public class UIAutomationValue : Adapter
	{
		#region Initialization
		protected UIAutomationValue()
		{
		}
		
		/// <summary>
		/// Creates a new UIAutomationValue adapter for the provided element.
		/// </summary>
		public UIAutomationValue(Ranorex.Core.Element element) : base(element)
		{
		}
		#endregion
		
		[Ranorex.Core.OriginalDisplayName("UIAutomationValueIsReadOnly")]
		public virtual bool IsReadOnly
		{
			get { return GetAttributeValue<bool>("uiautomationvalueisreadonly"); }
		}
		
		[Ranorex.Core.OriginalDisplayName("UIAutomationValueValue")]
		public virtual string Value
		{
			get { return GetAttributeValue<string>("uiautomationvaluevalue"); }
			set { Element.SetAttributeValue("uiautomationvaluevalue", value); }
		}
		
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "uiautomationvalue" }; }
		}
		
		#region Launching
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationValue">UIAutomationValue class</see> for the element on the specified path.
		/// </summary>
		public static implicit operator UIAutomationValue(string path)
		{
			return FromPath(path);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationValue">UIAutomationValue class</see> for the element on the specified path.
		/// </summary>
		public static UIAutomationValue FromPath(string path)
		{
			return new UIAutomationValue(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationValue">UIAutomationValue class</see> for the provided element.
		/// </summary>
		public static implicit operator UIAutomationValue(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationValue">UIAutomationValue class</see> for the provided element.
		/// </summary>
		public static UIAutomationValue FromElement(Ranorex.Core.Element element)
		{
			return new UIAutomationValue(element);
		}
		#endregion
	}
}
