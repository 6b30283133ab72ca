/*
 * Delegate matching ISapSessionEvents.AbapScriptingEvent, taking only its single BSTR argument.
 */
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

[ComVisible(false)]
public delegate void ISapSessionEvents_AbapScriptingEventEventHandler([MarshalAs(UnmanagedType.BStr)] string param);
