using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ranorex.Core;
using Ranorex.Libs.WinForms;
using Ranorex.Plugin.WinForms;
using Ranorex.Plugin.WinForms.ControlTypes;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A .NET Windows Forms control: the native window of the control together with the proxy of the
	/// control that the application serves (<see cref="IControlProxy"/>).
	/// </summary>
	public class WinFormsFlavorElement : WinFormsBaseFlavorElement
	{
		/// <summary>
		/// The time a remote call of the plug-in itself may take.
		/// </summary>
		internal const int DefaultTimeout = 10000;

		const BindingFlags TextFlags = BindingFlags.Public | BindingFlags.Instance;

		readonly IControlProxy proxy;
		ControlType controlType;

		internal WinFormsFlavorElement(IntPtr handle, IControlProxy proxy)
			: base(handle)
		{
			this.proxy = proxy;
		}

		/// <summary>
		/// The type of the control, with its base types.
		/// </summary>
		public ControlType ControlType
		{
			get
			{
				if (controlType == null)
				{
					var lineage = SafeInvokeRemotely<string>(RemotelyInvokedMethods.GetControlTypeLineage, null);
					controlType = new ControlType(lineage == null ? new string[0] : lineage.Split('\n'));
				}
				return controlType;
			}
		}

		/// <summary>
		/// The full type names of the control's type and its base types, most derived first.
		/// </summary>
		public string[] FullTypeLineage
		{
			get { return ControlType.FullNameLineage; }
		}

		/// <summary>
		/// Whether a control of the given type is of <paramref name="type"/> or derives from it.
		/// </summary>
		public static bool IsAssignableFrom(Type type, ControlType controlType)
		{
			return controlType != null && controlType.IsSubclassOrSame(type);
		}

		/// <summary>
		/// Creates the element of a Windows Forms control's window; null when the application serves no
		/// proxy for it (the reasons are in <paramref name="limitations"/>).
		/// </summary>
		public static WinFormsFlavorElement FromWin32Element(Win32FlavorElement win32, out IList<TechnologyLimitation> limitations)
		{
			limitations = new List<TechnologyLimitation>();
			if (win32 == null)
			{
				return null;
			}
			TechnologyLimitation limitation;
			var proxy = WinFormsControlsAccess.Create(win32.Handle, out limitation).GetControlProxy(win32.Handle);
			if (limitation != null)
			{
				limitations.Add(limitation);
			}
			return proxy == null ? null : new WinFormsFlavorElement(win32.Handle, proxy);
		}

		/// <summary>
		/// Runs the delegate inside the application at the control and returns its result.
		/// </summary>
		public object InvokeRemotely(RemotelyInvokedDelegate deleg, object inputData)
		{
			return InvokeRemotely(deleg, inputData, DefaultTimeout);
		}

		/// <summary>
		/// Runs the delegate at the control; the default value of <typeparamref name="T"/> when it fails or
		/// returns another type.
		/// </summary>
		public T SafeInvokeRemotely<T>(RemotelyInvokedDelegate deleg, object inputData)
		{
			try
			{
				var result = InvokeRemotely(deleg, inputData);
				return result is T ? (T)result : default(T);
			}
			catch (Exception)
			{
				return default(T);
			}
		}

		/// <summary>
		/// Gets the (serializable) value of a property of the control.
		/// </summary>
		public object GetPropertyValue(BindingFlags flags, string name)
		{
			return Unwrap(proxy.GetValue(flags, name));
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
			capabilities = capabilities.Concat(new[] { WinFormsPlugin.WinFormsCapabilityName }).ToArray();
			if (role == Role.Unknown)
			{
				preferredCap = WinFormsPlugin.WinFormsCapabilityName;
			}
		}

		public override object GetAttributeValue(Element element, string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "controlname":
					return ReplaceEmptyString(proxy.GetComponentName());
				case "controltext":
					return Unwrap(proxy.GetValue(TextFlags, "Text")) as string;
				case "controltype":
					return ControlType.FullName;
				case "controltypename":
					var fullName = ControlType.FullName;
					return fullName == null ? null : fullName.Substring(fullName.LastIndexOf('.') + 1);
			}
			return base.GetAttributeValue(element, name);
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name.ToLowerInvariant() == "controltext")
			{
				Unwrap(proxy.SetValue(TextFlags, "Text", value));
				return;
			}
			base.SetAttributeValue(element, name, value);
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			switch (name.ToLowerInvariant())
			{
				case "getpropertyvalue":
					return GetPropertyValue((BindingFlags)args[0], (string)args[1]);
				case "setpropertyvalue":
					Unwrap(proxy.SetValue((BindingFlags)args[0], (string)args[1], args[2]));
					return null;
				case "invokemethod":
					return Unwrap(proxy.InvokeMethod((BindingFlags)args[0], (string)args[1], (object[])args[2],
						(int)((Duration)args[3]).TimeSpan.TotalMilliseconds));
				case "invokeremotely":
					return InvokeRemotely((RemotelyInvokedDelegate)args[0], args[1], (int)((Duration)args[2]).TimeSpan.TotalMilliseconds);
			}
			return base.InvokeAction(element, name, args);
		}

		public override bool EnsureVisible()
		{
			SafeInvokeRemotely<object>(RemotelyInvokedMethods.EnsureVisible, null);
			return base.EnsureVisible();
		}

		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { Handle, "winforms" };
		}

		internal object[] GetRuntimeTokenValuesInternal()
		{
			return GetRuntimeTokenValues();
		}

		object InvokeRemotely(RemotelyInvokedDelegate deleg, object inputData, int timeout)
		{
			return Unwrap(proxy.InvokeRemotely(deleg, inputData, timeout));
		}

		static object Unwrap(InvokeResult result)
		{
			if (result == null)
			{
				return null;
			}
			if (result.IsException)
			{
				throw new WinFormsProxyException(result.Value as string ?? "The call at the control failed.");
			}
			return result.Value;
		}
	}
}
