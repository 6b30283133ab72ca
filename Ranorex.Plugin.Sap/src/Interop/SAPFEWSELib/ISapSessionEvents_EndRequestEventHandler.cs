/*
 * Delegate matching ISapSessionEvents.EndRequest, receiving the GuiSession as a COM interface
 * pointer.
 */
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

[ComVisible(false)]
public delegate void ISapSessionEvents_EndRequestEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session);
