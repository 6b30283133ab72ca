using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ranorex.Libs.WinApi;

namespace Ranorex.Plugin.WinForms
{
	/// <summary>
	/// Native window and list view queries, run inside the application on the control's own thread
	/// (so the structures are passed by address within the process).
	/// </summary>
	internal static class WindowsMethods
	{
		/// <summary>
		/// How a list view column is addressed.
		/// </summary>
		internal enum OwnerQuery
		{
			Index
		}

		const uint LVM_FIRST = 0x1000;
		const uint LVM_SCROLL = LVM_FIRST + 20;
		const uint LVM_GETHEADER = LVM_FIRST + 31;
		const uint LVM_GETSUBITEMRECT = LVM_FIRST + 56;
		const uint LVM_GETCOLUMNW = LVM_FIRST + 95;
		const uint HDM_GETITEMRECT = 0x1200 + 7;
		const int LVIR_BOUNDS = 0;
		const uint LVCF_WIDTH = 0x2, LVCF_TEXT = 0x4, LVCF_SUBITEM = 0x8;
		const uint SIF_RANGE = 0x1, SIF_PAGE = 0x2, SIF_POS = 0x4;
		const int MaxColumnTitleLength = 260;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct LVCOLUMN
		{
			public uint mask;
			public int fmt;
			public int cx;
			public IntPtr pszText;
			public int cchTextMax;
			public int iSubItem;
			public int iImage;
			public int iOrder;
			public int cxMin;
			public int cxDefault;
			public int cxIdeal;
		}

		[StructLayout(LayoutKind.Sequential)]
		struct SCROLLINFO
		{
			public uint cbSize;
			public uint fMask;
			public int nMin;
			public int nMax;
			public uint nPage;
			public int nPos;
			public int nTrackPos;
		}

		[DllImport("user32.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref RECT lParam);

		[DllImport("user32.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref LVCOLUMN lParam);

		[DllImport("user32.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		static extern bool IsZoomed(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "GetScrollInfo")]
		[return: MarshalAs(UnmanagedType.Bool)]
		static extern bool GetScrollInfoNative(IntPtr hWnd, int bar, ref SCROLLINFO info);

		/// <summary>
		/// Scrolls the list view's content by the given pixels.
		/// </summary>
		public static bool ScrollListView(IntPtr listView, int dx, int dy)
		{
			return SendMessage(listView, LVM_SCROLL, new IntPtr(dx), new IntPtr(dy)) != IntPtr.Zero;
		}

		/// <summary>
		/// Whether the window is minimized, maximized or neither.
		/// </summary>
		public static FormWindowState GetWindowState(IntPtr hwnd)
		{
			if (IsIconic(hwnd))
				return FormWindowState.Minimized;
			return IsZoomed(hwnd) ? FormWindowState.Maximized : FormWindowState.Normal;
		}

		/// <summary>
		/// The rectangle of the column's header item (client coordinates of the list view), or null.
		/// </summary>
		public static Rectangle? GetListViewHeaderRect(IntPtr listView, int column)
		{
			var header = SendMessage(listView, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
			var rect = new RECT();
			if (header == IntPtr.Zero || SendMessage(header, HDM_GETITEMRECT, new IntPtr(column), ref rect) == IntPtr.Zero)
				return null;
			return RECTExtensions.ToRectangle(rect);
		}

		/// <summary>
		/// The rectangle of the item's sub-item (client coordinates of the list view), or null.
		/// </summary>
		public static Rectangle? GetListViewItemRect(IntPtr listView, int item, int subItem)
		{
			var rect = new RECT(LVIR_BOUNDS, subItem, 0, 0);
			if (SendMessage(listView, LVM_GETSUBITEMRECT, new IntPtr(item), ref rect) == IntPtr.Zero)
				return null;
			return RECTExtensions.ToRectangle(rect);
		}

		/// <summary>
		/// The range, position and page size of one of the window's scroll bars.
		/// </summary>
		public static bool GetScrollInfo(IntPtr hwnd, ScrollBarObject bar, out int min, out int max, out int pos, out int page)
		{
			var info = new SCROLLINFO { cbSize = (uint)Marshal.SizeOf(typeof(SCROLLINFO)), fMask = SIF_RANGE | SIF_PAGE | SIF_POS };
			var ok = GetScrollInfoNative(hwnd, (int)bar, ref info);
			min = info.nMin;
			max = info.nMax;
			pos = info.nPos;
			page = (int)info.nPage;
			return ok;
		}

		/// <summary>
		/// The title, sub-item index and width of a list view column.
		/// </summary>
		public static bool GetListViewColumnInfo(IntPtr listView, int index, OwnerQuery query, out string title, out int subItemIndex, out int width)
		{
			var text = Marshal.AllocHGlobal(MaxColumnTitleLength * 2);
			try
			{
				var column = new LVCOLUMN { mask = LVCF_TEXT | LVCF_SUBITEM | LVCF_WIDTH, pszText = text, cchTextMax = MaxColumnTitleLength };
				var ok = SendMessage(listView, LVM_GETCOLUMNW, new IntPtr(index), ref column) != IntPtr.Zero;
				title = ok ? Marshal.PtrToStringUni(column.pszText) : null;
				subItemIndex = ok ? column.iSubItem : index;
				width = ok ? column.cx : 0;
				return ok;
			}
			finally
			{
				Marshal.FreeHGlobal(text);
			}
		}
	}
}
