/*
 * Defines a COM dispatch interface of session callbacks, together with delegate types whose
 * parameter lists mirror those callbacks one to one, so a managed handler of the matching delegate
 * type can stand in for each callback. The delegates are marked ComVisible(false), which keeps
 * them out of what COM sees. The interface is identified to COM by its GUID and each callback by
 * its DispId. Most callbacks receive the raising GuiSession as their first argument;
 * ProgressIndicator and AbapScriptingEvent do not.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

[ComVisible(false)]
public delegate void ISapSessionEvents_ActivatedEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session);

[ComVisible(false)]
public delegate void ISapSessionEvents_AutomationFCodeEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.BStr)] string FunctionCode);

/// <summary>
/// CommandArray arrives as a VARIANT, and this declaration does not interpret its contents.
/// </summary>
[ComVisible(false)]
public delegate void ISapSessionEvents_ChangeEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.Interface)] GuiComponent Component, [MarshalAs(UnmanagedType.Struct)] object CommandArray);

[ComVisible(false)]
public delegate void ISapSessionEvents_DestroyEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session);

/// <summary>
/// ContextMenu receives a GuiVComponent, whereas Change and Hit receive a plain GuiComponent.
/// </summary>
[ComVisible(false)]
public delegate void ISapSessionEvents_ContextMenuEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.Interface)] GuiVComponent Component);

[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
[TypeLibType(TypeLibTypeFlags.FDispatchable)]
[Guid("67A71FA4-9381-4061-B3BB-74A545C75874")]
internal interface ISapSessionEvents
{
	/// <summary>
	/// The DispIds fall in two bands: StartRequest, EndRequest and Error use 514 to 516, and the
	/// rest use 1280 to 1289. Because dispatch goes by number, these values must match the sender.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1280)]
	void Change([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.Interface)] GuiComponent Component, [MarshalAs(UnmanagedType.Struct)] object CommandArray);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(514)]
	void StartRequest([MarshalAs(UnmanagedType.Interface)] GuiSession Session);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(515)]
	void EndRequest([MarshalAs(UnmanagedType.Interface)] GuiSession Session);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1283)]
	void Destroy([MarshalAs(UnmanagedType.Interface)] GuiSession Session);

	/// <summary>
	/// Error delivers an integer ErrorId followed by four description strings, each marshalled as a
	/// BSTR.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(516)]
	void Error([MarshalAs(UnmanagedType.Interface)] GuiSession Session, int ErrorId, [MarshalAs(UnmanagedType.BStr)] string Desc1, [MarshalAs(UnmanagedType.BStr)] string Desc2, [MarshalAs(UnmanagedType.BStr)] string Desc3, [MarshalAs(UnmanagedType.BStr)] string Desc4);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1281)]
	void Hit([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.Interface)] GuiComponent Component, [MarshalAs(UnmanagedType.BStr)] string InnerObject);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1282)]
	void ContextMenu([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.Interface)] GuiVComponent Component);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1284)]
	void AutomationFCode([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.BStr)] string FunctionCode);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1285)]
	void Activated([MarshalAs(UnmanagedType.Interface)] GuiSession Session);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1286)]
	void FocusChanged([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.Interface)] GuiVComponent NewFocusedControl);

	/// <summary>
	/// HistoryOpened has exactly the same parameter list as FocusChanged, including the
	/// NewFocusedControl name.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1287)]
	void HistoryOpened([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.Interface)] GuiVComponent NewFocusedControl);

	/// <summary>
	/// The percentage is a plain 32-bit integer, and this declaration enforces no range on it.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1288)]
	void ProgressIndicator(int percentage, [MarshalAs(UnmanagedType.BStr)] string Text);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(1289)]
	void AbapScriptingEvent([MarshalAs(UnmanagedType.BStr)] string param);
}
