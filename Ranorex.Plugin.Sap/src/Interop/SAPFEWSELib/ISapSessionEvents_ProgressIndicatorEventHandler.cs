/*
 * Delegate matching ISapSessionEvents.ProgressIndicator, which, unlike most session handlers,
 * receives no session argument.
 */
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

[ComVisible(false)]
public delegate void ISapSessionEvents_ProgressIndicatorEventHandler(int percentage, [MarshalAs(UnmanagedType.BStr)] string Text);
