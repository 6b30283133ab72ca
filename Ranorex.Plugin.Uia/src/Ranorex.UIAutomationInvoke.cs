using System.Windows.Automation;

namespace Ranorex
{
	/// <summary>
	///This type represents the adapter for UIAutomationInvoke elements.
	/// </summary>
	public class UIAutomationInvoke : Adapter
	{
		#region Initialization
		protected UIAutomationInvoke()
		{
		}
		
		/// <summary>
		/// Creates a new UIAutomationInvoke adapter for the provided element.
		/// </summary>
		public UIAutomationInvoke(Ranorex.Core.Element element) : base(element)
		{
		}
		#endregion
		
		[Ranorex.Core.OriginalDisplayName("UIAutomationInvokeInvoke")]
		public virtual void Invoke()
		{
			Element.InvokeAction("uiautomationinvokeinvoke");
		}
		
		protected override string[] RequiredCapabilities
		{
			get { return new string[] { "uiautomationinvoke" }; }
		}
		
		#region Launching
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationInvoke">UIAutomationInvoke class</see> for the element on the specified path.
		/// </summary>
		public static implicit operator UIAutomationInvoke(string path)
		{
			return FromPath(path);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationInvoke">UIAutomationInvoke class</see> for the element on the specified path.
		/// </summary>
		public static UIAutomationInvoke FromPath(string path)
		{
			return new UIAutomationInvoke(Ranorex.Core.Element.FromPath(path));
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationInvoke">UIAutomationInvoke class</see> for the provided element.
		/// </summary>
		public static implicit operator UIAutomationInvoke(Ranorex.Core.Element element)
		{
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="Ranorex.UIAutomationInvoke">UIAutomationInvoke class</see> for the provided element.
		/// </summary>
		public static UIAutomationInvoke FromElement(Ranorex.Core.Element element)
		{
			return new UIAutomationInvoke(element);
		}
		#endregion
	}
}
