using System.Windows.Automation;

namespace Ranorex
{
	/// <summary>
	///This type represents the adapter for UIAutomationToggle elements.
	/// </summary>
	public class UIAutomationToggle : Adapter
	{
		#region Initialization
		protected UIAutomationToggle()
		{
		}
		
		/// <summary>
		/// Creates a new UIAutomationToggle adapter for the provided element.
		/// </summary>
		public UIAutomationToggle(Ranorex.Core.Element element) : base(element)
		{
		}
		#endregion
		
		[Ranorex.Core.OriginalDisplayName("UIAutomationToggleToggleState")]
		public virtual ToggleState ToggleState
		{
			get { return GetAttributeValue<ToggleState>("uiautomationtoggletogglestate"); }
		}
		
		[Ranorex.Core.OriginalDisplayName("UIAutomationToggleToggle")]
		public virtual void Toggle()
		{
			Element.InvokeAction("uiautomationtoggletoggle");
		}
		
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "uiautomationtoggle" }; }
		}
		
		#region Launching
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationToggle">UIAutomationToggle class</see> for the element on the specified path.
		/// </summary>
		public static implicit operator UIAutomationToggle(string path)
		{
			return FromPath(path);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationToggle">UIAutomationToggle class</see> for the element on the specified path.
		/// </summary>
		public static UIAutomationToggle FromPath(string path)
		{
			return new UIAutomationToggle(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationToggle">UIAutomationToggle class</see> for the provided element.
		/// </summary>
		public static implicit operator UIAutomationToggle(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationToggle">UIAutomationToggle class</see> for the provided element.
		/// </summary>
		public static UIAutomationToggle FromElement(Ranorex.Core.Element element)
		{
			return new UIAutomationToggle(element);
		}
		#endregion
	}
}
