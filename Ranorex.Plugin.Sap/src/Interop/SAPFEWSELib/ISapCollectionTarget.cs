/*
 * Declares a public, enumerable COM view of an SAP component collection. Elements can be reached
 * through foreach, Item or ElementAt, and the collection also exposes its size and type. Every
 * member is bound by DispId through IDispatch.
 */
#pragma warning disable 1591

namespace Interop.SAPFEWSELib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Public API for controlling SAP collection objects.
	/// </summary>
	[ComImport()]
	[Guid("736C7684-ECDA-4984-87A9-AE358AE8823F")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[System.Reflection.DefaultMemberAttribute("Item")]
	public interface ISapCollectionTarget : System.Collections.IEnumerable
	{
		/// <summary>
		/// DispId -4 is the standard COM new-enumerator id. Because the interface inherits
		/// IEnumerable, the runtime serves GetEnumerator from this getter, which lets foreach walk
		/// the collection.
		/// </summary>
		[DispId(-4)]
		object NewEnum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(-4)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}

		/// <summary>
		/// Count and Length are separate dispatch ids, 33100 and 33101, and both return an int.
		/// </summary>
		[DispId(33100)]
		int Count
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(33100)]
			get;
		}

		[DispId(33101)]
		int Length
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(33101)]
			get;
		}

		/// <summary>
		/// The type is given both as a BSTR here and as an int through TypeAsNumber.
		/// </summary>
		[DispId(32015)]
		string Type
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(32015)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(32032)]
		int TypeAsNumber
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(32032)]
			get;
		}

		/// <summary>
		/// DispId 0 is the COM default member, which matches the DefaultMember("Item") attribute.
		/// Index is sent as a VARIANT, so it is not limited to an int.
		/// </summary>
		[DispId(0)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent Item([MarshalAs(UnmanagedType.Struct)] object Index);

		/// <summary>
		/// Takes a plain int index, unlike Item, which takes a VARIANT.
		/// </summary>
		[DispId(33102)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent ElementAt(int Index);
	}
}
