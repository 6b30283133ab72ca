using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinForms.Core
{
	/// <summary>
	/// Proxy extensions for list view items and sub-items addressed by an <see cref="IndexStore"/>.
	/// Each call runs on the list view's thread.
	/// </summary>
	internal static class ListViewExtensions
	{
		private const int LVM_SCROLL = 0x1014;

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Reads a property chain of the sub-item, or of the item when no sub-item is addressed. An
		/// exception is returned as the value.
		/// </summary>
		public static object GetValue(this ListView listView, BindingFlags bindingAttr, string propertyName, IndexStore store)
		{
			return OnUiThread(listView, () =>
			{
				try
				{
					var item = GetItem(listView, store, out var subItem);
					return WinFormsAutomation.GetValueInternal((object)subItem ?? item, bindingAttr, propertyName);
				}
				catch (Exception e)
				{
					return e;
				}
			});
		}

		public static void EnsureVisible(this ListView listView, IndexStore store)
		{
			OnUiThread<object>(listView, () =>
			{
				var item = GetItem(listView, store, out var subItem);
				item.EnsureVisible();
				// A sub-item may also lie outside the visible columns; those are scrolled into view
				// horizontally.
				if (subItem != null)
				{
					var shift = GeometryUtil.CalculateEnsureVisibleScrollPixels(GetCellsDiplayRectangle(listView), GetClientBounds(listView, store));
					if (shift.X != 0)
						SendMessage(listView.Handle, LVM_SCROLL, new IntPtr(shift.X), IntPtr.Zero);
				}
				return null;
			});
		}

		/// <summary>
		/// Bounds of the item or sub-item in the list view's client coordinates.
		/// </summary>
		public static Rectangle GetBounds(this ListView listView, IndexStore store)
		{
			return GetClientBounds(listView, store);
		}

		public static Rectangle GetClientBounds(this ListView listView, IndexStore store)
		{
			return OnUiThread(listView, () =>
			{
				var item = GetItem(listView, store, out var subItem);
				if (subItem == null)
					return item.GetBounds(ItemBoundsPortion.Entire);

				// A sub-item is as wide as its column.
				var selection = subItem.Bounds;
				selection.Width = listView.Columns[store.SubItemIndex].Width;
				return selection;
			});
		}

		/// <summary>
		/// The client area where cells are shown, below the column header.
		/// </summary>
		public static Rectangle GetCellsDiplayRectangle(this ListView listView)
		{
			return OnUiThread(listView, () =>
			{
				var visibleRect = listView.DisplayRectangle;
				// Items start right below the header, so the top of the first visible item gives
				// the header height.
				var headerHeight = listView.View == View.Details && listView.TopItem != null ? listView.TopItem.Bounds.Top : 0;
				visibleRect.Y += headerHeight;
				visibleRect.Height -= headerHeight;
				return visibleRect;
			});
		}

		public static bool Focused(this ListView listView, IndexStore store)
		{
			return OnUiThread(listView, () => listView.Items[store.ItemIndex].Focused);
		}

		public static bool SetFocus(this ListView listView, IndexStore store)
		{
			return OnUiThread(listView, () =>
			{
				var item = listView.Items[store.ItemIndex];
				listView.Focus();
				listView.FocusedItem = item;
				return item.Focused;
			});
		}

		public static bool IsSelected(this ListView listView, IndexStore store)
		{
			return OnUiThread(listView, () => listView.Items[store.ItemIndex].Selected);
		}

		public static bool SetSelected(this ListView listView, IndexStore store, bool select)
		{
			return OnUiThread(listView, () =>
			{
				var item = listView.Items[store.ItemIndex];
				item.Selected = select;
				return item.Selected;
			});
		}

		/// <summary>
		/// Names are matched ignoring case; any other name is read from the list view itself.
		/// </summary>
		public static object GetSpecialValue(this ListView listView, string propertyName, object param, IndexStore store)
		{
			return OnUiThread(listView, () =>
			{
				switch (propertyName.ToLowerInvariant())
				{
					case "checked":
						return listView.Items[store.ItemIndex].Checked;
					case "image":
						return GetImage(listView, store);
					case "group.name":
						return listView.Items[store.ItemIndex].Group?.Name;
					case "group.header":
						return listView.Items[store.ItemIndex].Group?.Header;
				}

				return WinFormsAutomation.GetValueInternal(listView, WinFormsAutomation.BindingFlagsPublicInstanceIgnoreCase, propertyName);
			});
		}

		public static object SetSpecialValue(this ListView listView, string propertyName, IndexStore store, object value)
		{
			return OnUiThread(listView, () =>
			{
				switch (propertyName.ToLowerInvariant())
				{
					case "checked":
						listView.Items[store.ItemIndex].Checked = (bool)value;
						return null;
					case "text":
						var item = GetItem(listView, store, out var subItem);
						if (subItem != null)
							subItem.Text = (string)value;
						else
							item.Text = (string)value;
						return null;
				}

				return WinFormsAutomation.SetValueInternal(listView, WinFormsAutomation.BindingFlagsPublicInstanceIgnoreCase, propertyName, value);
			});
		}

		/// <summary>
		/// A column header (item index -1) has its column's image, of the items only the item itself has one; ImageIndex is preferred over ImageKey.
		/// </summary>
		private static object GetImage(ListView listView, IndexStore store)
		{
			if (store.ItemIndex < 0)
			{
				var column = listView.Columns[store.SubItemIndex];
				return GetImage(listView.SmallImageList, column.ImageIndex, column.ImageKey);
			}

			if (store.SubItemIndex > 0)
				return null;

			var item = listView.Items[store.ItemIndex];
			return GetImage(item.ImageList, item.ImageIndex, item.ImageKey);
		}

		private static object GetImage(ImageList imageList, int imageIndex, string imageKey)
		{
			if (imageList == null)
				return null;

			if (imageIndex > -1)
				return imageList.Images[imageIndex];

			return string.IsNullOrEmpty(imageKey) ? null : imageList.Images[imageKey];
		}

		/// <summary>
		/// A sub-item index outside the item's sub-items, such as -1, addresses the whole item.
		/// </summary>
		private static ListViewItem GetItem(ListView listView, IndexStore store, out ListViewItem.ListViewSubItem subItem)
		{
			var item = listView.Items[store.ItemIndex];
			subItem = store.SubItemIndex > -1 && store.SubItemIndex < item.SubItems.Count
				? item.SubItems[store.SubItemIndex]
				: null;
			return item;
		}

		private static T OnUiThread<T>(ListView listView, Func<T> func)
		{
			return listView.InvokeRequired ? (T)listView.Invoke(func) : func();
		}
	}
}
