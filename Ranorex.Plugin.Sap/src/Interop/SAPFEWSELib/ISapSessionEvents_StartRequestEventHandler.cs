/*
 * Delegate matching ISapSessionEvents.StartRequest, receiving only the GuiSession as a COM
 * interface pointer.
 */
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

[ComVisible(false)]
public delegate void ISapSessionEvents_StartRequestEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session);
