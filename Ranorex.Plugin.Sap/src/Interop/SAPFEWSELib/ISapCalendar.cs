/*
 * Declares a late-bound COM view of an SAP GUI calendar control, which .NET code calls through
 * IDispatch, with each call routed by its DispId and not by member name or order. The first
 * members carry dispatch ids that also appear in the other interfaces here: SetFocus, Visualize,
 * DumpState, the Find lookups and the context-menu calls. The ids from 5 upward are
 * calendar-specific. Dates cross the boundary as BSTR strings and come back as BSTRs or ints, and
 * nothing on the .NET side parses or checks their format. Warning 1591 is turned off so these
 * members build without missing XML comment warnings.
 */
#pragma warning disable 1591

namespace Interop.SAPFEWSELib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// API for controlling SAP calendar objects.
	/// </summary>
	[ComImport()]
	[Guid("15EC0A35-4C51-403B-B2DB-3433295A1C3D")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	internal interface ISapCalendar
	{
		[DispId(32024)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();

		/// <summary>
		/// On is marshaled as a COM boolean. InnerObject is an optional VARIANT, so callers may
		/// leave it out. The result comes back as a signed byte.
		/// </summary>
		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);

		/// <summary>
		/// Here InnerObject is a BSTR, unlike the VARIANT parameter of the same name in Visualize.
		/// The COM result is wrapped as a GuiCollection interface.
		/// </summary>
		[DispId(31194)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

		[DispId(32068)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();

		/// <summary>
		/// Raise is an optional VARIANT. The match is returned as a GuiComponent interface pointer
		/// that the runtime wraps.
		/// </summary>
		[DispId(32029)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);

		[DispId(32026)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		/// <summary>
		/// FindByNameEx and FindAllByNameEx take Type as an int where FindByName and FindAllByName
		/// take a string. The All variants return a GuiComponentCollection instead of a single
		/// GuiComponent.
		/// </summary>
		[DispId(32034)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

		[DispId(32035)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[DispId(32036)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

		[DispId(34100)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

		[DispId(34101)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

		[DispId(34102)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

		/// <summary>
		/// Takes a numeric menu id, a cell row and column, and begin and end dates as BSTRs, and
		/// returns nothing.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ContextMenu(int CtxMenuId, int CtxMenuCellRow, int CtxMenuCellCol, [MarshalAs(UnmanagedType.BStr)] string DateBegin, [MarshalAs(UnmanagedType.BStr)] string DateEnd);

		/// <summary>
		/// GetWeekNumber, GetDay, GetMonth and GetYear each take one date string and return a plain
		/// int.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int GetWeekNumber([MarshalAs(UnmanagedType.BStr)] string date);

		[DispId(8)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int GetDay([MarshalAs(UnmanagedType.BStr)] string date);

		[DispId(9)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int GetMonth([MarshalAs(UnmanagedType.BStr)] string date);

		[DispId(10)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int GetYear([MarshalAs(UnmanagedType.BStr)] string date);

		/// <summary>
		/// Unlike the preceding getters, this one returns its answer as a BSTR instead of a number.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetWeekday([MarshalAs(UnmanagedType.BStr)] string date);

		/// <summary>
		/// Works in the opposite direction from the getters above, building a BSTR from three ints.
		/// </summary>
		[DispId(12)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string CreateDate(int day, int month, int year);

		[DispId(13)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectMonth(int month, int year);

		[DispId(14)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectWeek(int week, int year);

		/// <summary>
		/// Both bounds of the range are passed as strings.
		/// </summary>
		[DispId(15)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectRange([MarshalAs(UnmanagedType.BStr)] string from, [MarshalAs(UnmanagedType.BStr)] string to);

		/// <summary>
		/// Returns an int, which is the same type that GetColorInfo takes as its Color argument.
		/// </summary>
		[DispId(16)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int GetColor([MarshalAs(UnmanagedType.BStr)] string from);

		/// <summary>
		/// The result is an int and not a bool, so any test must be made on the number.
		/// </summary>
		[DispId(20)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int IsWeekend([MarshalAs(UnmanagedType.BStr)] string date);

		[DispId(21)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetColorInfo(int Color);

		[DispId(23)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDateTooltip([MarshalAs(UnmanagedType.BStr)] string date);
	}
}
