using System.Windows.Automation;

namespace Ranorex
{
	/// <summary>
	///This type represents the adapter for UIAutomationScrollItem elements.
	/// </summary>
	public class UIAutomationScrollItem : Adapter
	{
		#region Initialization
		protected UIAutomationScrollItem()
		{
		}
		
		/// <summary>
		/// Creates a new UIAutomationScrollItem adapter for the provided element.
		/// </summary>
		public UIAutomationScrollItem(Ranorex.Core.Element element) : base(element)
		{
		}
		#endregion
		
		[Ranorex.Core.OriginalDisplayName("UIAutomationScrollItemScrollIntoView")]
		public virtual void ScrollIntoView()
		{
			Element.InvokeAction("uiautomationscrollitemscrollintoview");
		}
		
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "uiautomationscrollitem" }; }
		}
		
		#region Launching
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationScrollItem">UIAutomationScrollItem class</see> for the element on the specified path.
		/// </summary>
		public static implicit operator UIAutomationScrollItem(string path)
		{
			return FromPath(path);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationScrollItem">UIAutomationScrollItem class</see> for the element on the specified path.
		/// </summary>
		public static UIAutomationScrollItem FromPath(string path)
		{
			return new UIAutomationScrollItem(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationScrollItem">UIAutomationScrollItem class</see> for the provided element.
		/// </summary>
		public static implicit operator UIAutomationScrollItem(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationScrollItem">UIAutomationScrollItem class</see> for the provided element.
		/// </summary>
		public static UIAutomationScrollItem FromElement(Ranorex.Core.Element element)
		{
			return new UIAutomationScrollItem(element);
		}
		#endregion
	}
}
