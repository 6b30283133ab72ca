using System.Windows.Automation;

namespace Ranorex
{
	/// <summary>
	///This type represents the adapter for UIAutomationRangeValue elements.
	/// </summary>
	public class UIAutomationRangeValue : Adapter
	{
		#region Initialization
		protected UIAutomationRangeValue()
		{
		}
		
		/// <summary>
		/// Creates a new UIAutomationRangeValue adapter for the provided element.
		/// </summary>
		public UIAutomationRangeValue(Ranorex.Core.Element element) : base(element)
		{
		}
		#endregion
		
		[Ranorex.Core.OriginalDisplayName("UIAutomationRangeValueIsReadOnly")]
		public virtual bool IsReadOnly
		{
			get { return GetAttributeValue<bool>("uiautomationrangevalueisreadonly"); }
		}
		
		[Ranorex.Core.OriginalDisplayName("UIAutomationRangeValueValue")]
		public virtual double Value
		{
			get { return GetAttributeValue<double>("uiautomationrangevaluevalue"); }
			set { Element.SetAttributeValue("uiautomationrangevaluevalue", value); }
		}
		
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "uiautomationrangevalue" }; }
		}
		
		#region Launching
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationRangeValue">UIAutomationRangeValue class</see> for the element on the specified path.
		/// </summary>
		public static implicit operator UIAutomationRangeValue(string path)
		{
			return FromPath(path);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationRangeValue">UIAutomationRangeValue class</see> for the element on the specified path.
		/// </summary>
		public static UIAutomationRangeValue FromPath(string path)
		{
			return new UIAutomationRangeValue(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationRangeValue">UIAutomationRangeValue class</see> for the provided element.
		/// </summary>
		public static implicit operator UIAutomationRangeValue(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationRangeValue">UIAutomationRangeValue class</see> for the provided element.
		/// </summary>
		public static UIAutomationRangeValue FromElement(Ranorex.Core.Element element)
		{
			return new UIAutomationRangeValue(element);
		}
		#endregion
	}
}
