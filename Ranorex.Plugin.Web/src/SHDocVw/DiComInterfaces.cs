/*
 * Declares local equivalents of the browser control's COM interfaces and two of its enums, marked
 * with TypeIdentifier so the runtime treats them as the same types as those in the browser type
 * library. Only some members are spelled out, and the gap members fill every skipped slot so each
 * declared member keeps its native vtable position.
 */
using SHDocVw;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SHDocVw
{
    [ComImport]
	[DefaultMember("Name")]
	[TypeIdentifier]
	[Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
	public interface IWebBrowser2 : IWebBrowserApp
	{
		#pragma warning disable 1591

        /// <summary>
        /// Each _VtblGapN_M member reserves M vtable slots. Changing a count, or moving a member
        /// across a gap, shifts every later slot and sends calls to the wrong native method.
        /// </summary>
        [SpecialName]
        void _VtblGap1_4();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(104)]
		void Navigate([In][MarshalAs(UnmanagedType.BStr)] string URL, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Flags, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object TargetFrameName, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object PostData, [In][Optional][MarshalAs(UnmanagedType.Struct)] ref object Headers);
        [SpecialName]
        void _VtblGap2_6();
        /// <summary>
        /// Document is marshalled as IDispatch, so the getter hands back a late-bound object that
        /// has to be cast to a document interface.
        /// </summary>
        [DispId(203)]
		object Document
		{
			[DispId(203)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
        [SpecialName]
        void _VtblGap3_1();
		[DispId(205)]
		string Type
		{
			[DispId(205)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
        [SpecialName]
        void _VtblGap4_2();
        [DispId(207)]
		int Top
		{
			[DispId(207)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[param: In]
			[DispId(207)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}
        [SpecialName]
        void _VtblGap5_7();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(300)]
        void Quit();
        [SpecialName]
        void _VtblGap6_3();

        [DispId(0)]
		string Name
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

        [SpecialName]
        void _VtblGap7_17();
        /// <summary>
        /// pvaOut is marked both In and Out, so the native side can write a result back into the
        /// caller's variable.
        /// </summary>
        [DispId(502)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ExecWB([In] OLECMDID cmdID, [In] OLECMDEXECOPT cmdexecopt, [In][Optional] [MarshalAs(UnmanagedType.Struct)] ref object pvaIn, [Out][In][Optional][MarshalAs(UnmanagedType.Struct)] ref object pvaOut);
        [SpecialName]
        void _VtblGap8_10();

        [DispId(554)]
		bool TheaterMode
		{
			[DispId(554)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
			[param: In]
			[DispId(554)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		#pragma warning restore 1591
	}

	/// <summary>
	/// The scope and name in this TypeIdentifier must match the type library's for the enum to
	/// count as equivalent. The member values are the native constants.
	/// </summary>
	[TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.OLECMDEXECOPT")]
	public enum OLECMDEXECOPT
	{
		OLECMDEXECOPT_DODEFAULT = 0x0,
		OLECMDEXECOPT_PROMPTUSER = 0x1,
		OLECMDEXECOPT_DONTPROMPTUSER = 0x2,
		OLECMDEXECOPT_SHOWHELP = 0x3,
	}

    [ComImport]
    [DefaultMember("Name")]
    [Guid("0002DF05-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface IWebBrowserApp : IWebBrowser
    {
        /// <summary>
        /// Reserves every IWebBrowserApp slot before Name so that Name sits at its native position.
        /// IWebBrowser itself declares no members.
        /// </summary>
        [SpecialName]
        void _VtblGap1_29();
        [DispId(0)]
        string Name
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }

    [ComImport]
    [Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B")]
    [TypeIdentifier]
    public interface IWebBrowser
    {
    }

    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.OLECMDID")]
    public enum OLECMDID
    {
        OLECMDID_OPTICAL_ZOOM = 63,
    }
}
