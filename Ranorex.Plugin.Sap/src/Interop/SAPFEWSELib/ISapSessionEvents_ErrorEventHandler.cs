/*
 * Delegate matching ISapSessionEvents.Error: the session, an integer error id and four BSTR
 * description strings, in that order.
 */
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

[ComVisible(false)]
public delegate void ISapSessionEvents_ErrorEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session, int ErrorId, [MarshalAs(UnmanagedType.BStr)] string Desc1, [MarshalAs(UnmanagedType.BStr)] string Desc2, [MarshalAs(UnmanagedType.BStr)] string Desc3, [MarshalAs(UnmanagedType.BStr)] string Desc4);
