using System.Windows.Automation;

namespace Ranorex
{
	/// <summary>
	///This type represents the adapter for UIAutomationVirtualizedItem elements.
	/// </summary>
	public class UIAutomationVirtualizedItem : Adapter
	{
		#region Initialization
		protected UIAutomationVirtualizedItem()
		{
		}
		
		/// <summary>
		/// Creates a new UIAutomationVirtualizedItem adapter for the provided element.
		/// </summary>
		public UIAutomationVirtualizedItem(Ranorex.Core.Element element) : base(element)
		{
		}
		#endregion
		
		[Ranorex.Core.OriginalDisplayName("UIAutomationVirtualizedItemRealize")]
		public virtual void Realize()
		{
			Element.InvokeAction("uiautomationvirtualizeditemrealize");
		}
		
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "uiautomationvirtualizeditem" }; }
		}
		
		#region Launching
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationVirtualizedItem">UIAutomationVirtualizedItem class</see> for the element on the specified path.
		/// </summary>
		public static implicit operator UIAutomationVirtualizedItem(string path)
		{
			return FromPath(path);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationVirtualizedItem">UIAutomationVirtualizedItem class</see> for the element on the specified path.
		/// </summary>
		public static UIAutomationVirtualizedItem FromPath(string path)
		{
			return new UIAutomationVirtualizedItem(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationVirtualizedItem">UIAutomationVirtualizedItem class</see> for the provided element.
		/// </summary>
		public static implicit operator UIAutomationVirtualizedItem(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationVirtualizedItem">UIAutomationVirtualizedItem class</see> for the provided element.
		/// </summary>
		public static UIAutomationVirtualizedItem FromElement(Ranorex.Core.Element element)
		{
			return new UIAutomationVirtualizedItem(element);
		}
		#endregion
	}
}
