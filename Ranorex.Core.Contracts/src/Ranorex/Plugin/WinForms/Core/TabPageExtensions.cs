using System.Windows.Forms;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Proxy extensions for proxying special property calls for <see cref="TabPage"/> controls.
	/// Names are matched ignoring case; any other name goes to the tab page's public properties.
	/// </summary>
	internal static class TabPageExtensions
	{
		public static object GetSpecialValue(this TabPage tabPage, string propertyName, IndexStore store)
		{
			var tabControl = tabPage.Parent as TabControl;

			switch (propertyName.ToLowerInvariant())
			{
				case "image":
					return GetImage(tabPage, tabControl);
				case "index":
					return tabControl?.TabPages.IndexOf(tabPage);
				case "selected":
					return tabControl == null ? (object)null : tabControl.SelectedTab == tabPage;
			}

			return WinFormsAutomation.GetValueInternal(tabPage, WinFormsAutomation.BindingFlagsPublicInstanceIgnoreCase, propertyName);
		}

		public static object SetSpecialValue(this TabPage tabPage, string propertyName, IndexStore store, object value)
		{
			if (propertyName.ToLowerInvariant() == "selected")
			{
				var tabControl = tabPage.Parent as TabControl;
				if (tabControl == null)
					throw new System.InvalidOperationException("TabPage does not have a parent TabControl.");

				// Only selecting is possible; another tab has to be selected to deselect this one.
				if ((bool)value)
					tabControl.SelectTab(tabPage);
				return null;
			}

			return WinFormsAutomation.SetValueInternal(tabPage, WinFormsAutomation.BindingFlagsPublicInstanceIgnoreCase, propertyName, value);
		}

		/// <summary>
		/// The image comes from the parent tab control's image list; ImageIndex is preferred over ImageKey.
		/// </summary>
		private static object GetImage(TabPage tabPage, TabControl tabControl)
		{
			var imageList = tabControl?.ImageList;
			if (imageList == null)
				return null;

			if (tabPage.ImageIndex > -1)
				return imageList.Images[tabPage.ImageIndex];

			return string.IsNullOrEmpty(tabPage.ImageKey) ? null : imageList.Images[tabPage.ImageKey];
		}
	}
}
