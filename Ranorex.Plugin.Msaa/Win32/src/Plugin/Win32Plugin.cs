using System;
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The plug-in of the native window flavor: top-level and child windows of the desktop.
	/// </summary>
	public class Win32Plugin : FlavorPlugin
	{
		/// <summary>
		/// Name of the capability of every native window element.
		/// </summary>
		public static readonly string NativeWindowCapabilityName = "nativewindow";

		/// <summary>
		/// Creates the plug-in with its flavor, capability and rules.
		/// </summary>
		public Win32Plugin()
			: base("Win32", "Native windows of the Windows desktop.", string.Empty,
			       new Capability[] { CreateNativeWindowCapability() },
			       new Flavor[] { Win32Flavor.Instance },
			       new LineageGlueRule[] { new Win32RootWindowsRule(), new Win32ChildWindowsRule() },
			       new KeyValuePair<string, Type>[] { new KeyValuePair<string, Type>(NativeWindowCapabilityName, typeof(NativeWindow)) })
		{
		}

		private static Capability CreateNativeWindowCapability()
		{
			return new Capability("NativeWindow", "Native", "A window of the Windows desktop.", null, true,
				new ActionDescriptor[] { },
				new AttributeDescriptor[]
				{
					new AttributeDescriptor("ControlId", "The control id of the window.", typeof(int), 80, true),
					new AttributeDescriptor("Class", "The class name of the window.", typeof(string), 90, true),
					new AttributeDescriptor("ProcessName", "The name of the process that owns the window.", typeof(string), 20, true),
					new AttributeDescriptor("ProcessId", "The id of the process that owns the window.", typeof(int), 0, true),
					new AttributeDescriptor("WindowText", "The text of the window.", typeof(string), 70, true),
					new AttributeDescriptor("Handle", "The handle of the window.", typeof(IntPtr), 0, true)
				},
				"windowtext", "windowtext");
		}
	}
}
