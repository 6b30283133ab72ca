using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Libs.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A cell of a native list view in details mode: a column header item or a sub-item of a row.
	/// Bounds are asked of the list view with messages whose rectangle lives in the list view's process.
	/// </summary>
	public class Win32ListViewCellElement : FlavorElement
	{
		private const uint LVM_FIRST = 0x1000;
		private const uint LVM_ENSUREVISIBLE = LVM_FIRST + 19;
		private const uint LVM_SCROLL = LVM_FIRST + 20;
		private const uint LVM_GETHEADER = LVM_FIRST + 31;
		private const uint LVM_GETSUBITEMRECT = LVM_FIRST + 56;
		private const uint HDM_GETITEMRECT = 0x1200 + 7;
		private const int LVIR_BOUNDS = 0;

		internal const string LimitationTechnology = "Win32";
		private const string ProcessMemoryLimitationName = "ListViewProcessMemory";

		private readonly IntPtr listViewHandle;
		private readonly bool isHeader;
		private readonly int row;
		private readonly int column;

		/// <summary>
		/// Creates the element of a list view cell.
		/// </summary>
		/// <param name="listViewHandle">The list view window.</param>
		/// <param name="isHeader">True for the column header item; the row is then ignored.</param>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column (sub-item) index.</param>
		/// <param name="limitation">Set when the list view's process cannot be read.</param>
		public Win32ListViewCellElement(IntPtr listViewHandle, bool isHeader, int row, int column, out TechnologyLimitation limitation)
			: base(Win32Flavor.name)
		{
			this.listViewHandle = listViewHandle;
			this.isHeader = isHeader;
			this.row = row;
			this.column = column;
			Rectangle unused;
			TryGetBounds(out unused, out limitation);
		}

		/// <summary>
		/// The list view window.
		/// </summary>
		public IntPtr ListViewHandle
		{
			get { return listViewHandle; }
		}

		/// <inheritdoc/>
		public override bool Valid
		{
			get { return Win32.IsWindow(listViewHandle); }
		}

		/// <inheritdoc/>
		public override Rectangle ElementRectangle
		{
			get
			{
				Rectangle bounds;
				TechnologyLimitation limitation;
				return TryGetBounds(out bounds, out limitation) ? bounds : Rectangle.Empty;
			}
		}

		/// <inheritdoc/>
		public override bool IsClientRectangle
		{
			get { return false; }
		}

		/// <summary>
		/// True when the cell lies inside the visible part of the list view.
		/// </summary>
		public override bool Visible
		{
			get
			{
				var rect = ElementRectangle;
				return !rect.IsEmpty && Win32.IsWindowVisible(listViewHandle)
				       && Win32.GetClientScreenRectangle(listViewHandle).IntersectsWith(rect);
			}
		}

		/// <inheritdoc/>
		public override bool HasFocus
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public override bool Enabled
		{
			get { return Win32.IsWindowEnabled(listViewHandle); }
		}

		/// <inheritdoc/>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return new LinkedList<FlavorElement>();
		}

		/// <inheritdoc/>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Cell;
			capabilities = new string[0];
			preferredCap = null;
		}

		/// <inheritdoc/>
		public override void Focus()
		{
			new Win32FlavorElement(listViewHandle).Focus();
		}

		/// <inheritdoc/>
		public override object GetAttributeValue(Element element, string name)
		{
			return null;
		}

		/// <inheritdoc/>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			throw new NotSupportedException("Action '" + name + "' is not supported by list view cells.");
		}

		/// <inheritdoc/>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotSupportedException("Attribute '" + name + "' cannot be set on list view cells.");
		}

		/// <summary>
		/// Scrolls the list view until the row and the column are in view.
		/// </summary>
		public override bool EnsureVisible()
		{
			if (!isHeader && row >= 0)
			{
				Win32.SendMessage(listViewHandle, LVM_ENSUREVISIBLE, new IntPtr(row), IntPtr.Zero);
			}
			ScrollIntoView(listViewHandle, ElementRectangle);
			return Visible;
		}

		/// <inheritdoc/>
		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { listViewHandle, isHeader, row, column };
		}

		/// <summary>
		/// Scrolls the list view horizontally until the given screen rectangle starts inside its client area.
		/// </summary>
		internal static void ScrollIntoView(IntPtr listViewHandle, Rectangle rect)
		{
			if (rect.IsEmpty)
			{
				return;
			}
			var client = Win32.GetClientScreenRectangle(listViewHandle);
			int dx = 0;
			if (rect.Left < client.Left)
			{
				dx = rect.Left - client.Left;
			}
			else if (rect.Right > client.Right)
			{
				dx = Math.Min(rect.Right - client.Right, rect.Left - client.Left);
			}
			if (dx != 0)
			{
				Win32.SendMessage(listViewHandle, LVM_SCROLL, new IntPtr(dx), IntPtr.Zero);
			}
		}

		private bool TryGetBounds(out Rectangle bounds, out TechnologyLimitation limitation)
		{
			bounds = Rectangle.Empty;
			limitation = null;
			IntPtr window = listViewHandle;
			uint message = LVM_GETSUBITEMRECT;
			IntPtr wParam = new IntPtr(row);
			var rect = new RECT(LVIR_BOUNDS, column, 0, 0);
			if (isHeader)
			{
				window = Win32.SendMessage(listViewHandle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
				if (window == IntPtr.Zero)
				{
					return false;
				}
				message = HDM_GETITEMRECT;
				wParam = new IntPtr(column);
				rect = new RECT();
			}

			int processId;
			Win32.GetWindowThreadProcessId(listViewHandle, out processId);
			var process = NativeUtilityMethods.OpenProcessReadWrite((uint)processId);
			if (process == null || process.IsInvalid)
			{
				limitation = TechnologyLimitation.Build(ProcessMemoryLimitationName, LimitationTechnology,
					"The bounds of list view cells cannot be read from the process " + processId + ".").Create();
				return false;
			}
			using (process)
			{
				var remote = NativeUtilityMethods.AllocProcessMemory(process, new UIntPtr((uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(RECT))));
				if (remote == IntPtr.Zero)
				{
					return false;
				}
				try
				{
					if (!NativeUtilityMethods.WriteToProcessMemory(process, remote, rect)
					    || Win32.SendMessage(window, message, wParam, remote) == IntPtr.Zero)
					{
						return false;
					}
					var result = NativeUtilityMethods.ReadArrayFromProcessMemory<RECT>(process, remote, 1);
					if (result == null)
					{
						return false;
					}
					var origin = Win32.GetClientScreenRectangle(window).Location;
					bounds = Rectangle.FromLTRB(result[0].Left, result[0].Top, result[0].Right, result[0].Bottom);
					bounds.Offset(origin);
					return true;
				}
				finally
				{
					NativeUtilityMethods.FreeProcessMemory(process, remote);
				}
			}
		}
	}
}
