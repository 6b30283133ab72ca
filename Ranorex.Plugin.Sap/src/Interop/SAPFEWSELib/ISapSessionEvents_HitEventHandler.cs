/*
 * Delegate matching ISapSessionEvents.Hit, receiving the session, the component and an InnerObject
 * string marshalled as a BSTR.
 */
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

[ComVisible(false)]
public delegate void ISapSessionEvents_HitEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.Interface)] GuiComponent Component, [MarshalAs(UnmanagedType.BStr)] string InnerObject);
