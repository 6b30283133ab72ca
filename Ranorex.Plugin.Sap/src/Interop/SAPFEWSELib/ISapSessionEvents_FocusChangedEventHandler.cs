/*
 * Delegate matching ISapSessionEvents.FocusChanged, receiving the session and the
 * NewFocusedControl visual component.
 */
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

[ComVisible(false)]
public delegate void ISapSessionEvents_FocusChangedEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session, [MarshalAs(UnmanagedType.Interface)] GuiVComponent NewFocusedControl);
