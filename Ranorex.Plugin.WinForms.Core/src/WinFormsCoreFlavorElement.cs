/*
 * Pairs the native Win32 element of a .NET Core Windows Forms control with a proxy to an
 * automation object inside the target process. FromWin32Element skips processes that are not
 * likely CoreCLR, reuses a live cached proxy or connects through Connect and then reads the cache
 * again, and returns null if it still has no proxy. Geometry, visibility, focus and enabled state
 * come from the Win32 element. Control name, text, type lineage and the reflection-style actions
 * go through the proxy, keyed by the window handle and given a timeout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Ranorex.Core;
using Ranorex.Core.Contracts;
using Ranorex.Core.Ipc;
using Ranorex.Plugin.WinForms.Core;

namespace Ranorex.Plugin
{
  /// <summary>
  /// A .NET Core Windows Forms control: the native window of the control together with the
  /// automation object that runs inside the application (<see cref="IWinFormsAutomation"/>).
  /// </summary>
  public class WinFormsCoreFlavorElement : FlavorElement, IWin32FlavorElementEquivalent
  {
    /// <summary>
    /// Timeout for every proxy call here; invokemethod and invokeremotely add it to the caller's
    /// timeout, so a 5 second call waits up to 15 seconds for the task.
    /// </summary>
    internal static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Public instance binding, used for both reading and writing the Text property.
    /// </summary>
    const BindingFlags TextFlags = BindingFlags.Public | BindingFlags.Instance;

    readonly Win32FlavorElement win32FlavorElement;
    /// <summary>
    /// Stays null until FullTypeLineage is first read, then holds the cached result.
    /// </summary>
    string[] fullTypeLineage;

    internal WinFormsCoreFlavorElement(Win32FlavorElement win32FlavorElement, IWinFormsAutomation proxy)
      : base(WinFormsCoreFlavor.FlavorName)
    {
      this.win32FlavorElement = win32FlavorElement;
      Proxy = proxy;
    }

    Win32FlavorElement IWin32FlavorElementEquivalent.Win32FlavorElement
    {
      get { return win32FlavorElement; }
    }

    internal IntPtr Handle
    {
      get { return win32FlavorElement.Handle; }
    }

    internal IWinFormsAutomation Proxy { get; }

    /// <summary>
    /// The full type names of the control's type and its base types, most derived first.
    /// </summary>
    internal string[] FullTypeLineage
    {
      get
      {
        // A null result is cached as an empty array, so after the first read the proxy is not
        // asked again for this instance.
        if (fullTypeLineage == null)
        {
          var lineage = WinFormsCoreUtil.GetTaskResultOrDefault<IEnumerable<string>>(Proxy.GetControlTypeNameLineage(Handle), DefaultTimeout);
          fullTypeLineage = lineage == null ? new string[0] : lineage.ToArray();
        }
        return fullTypeLineage;
      }
    }

    /// <summary>
    /// The control's type, given by its type name lineage.
    /// </summary>
    internal string[] ControlType
    {
      get { return FullTypeLineage; }
    }

    /// <summary>
    /// Matches by full type name instead of loading types, so a lineage that contains
    /// "System.Windows.Forms.ListView" matches typeof(ListView); a null lineage never matches.
    /// </summary>
    internal static bool IsAssignableFrom(Type type, IEnumerable<string> typeLineage)
    {
      return typeLineage != null && typeLineage.Contains(type.FullName);
    }

    /// <summary>
    /// Creates the element for a native window of a .NET Core Windows Forms process, connecting to
    /// the automation object of that process first; null when the window's process is none or
    /// cannot be reached (the reasons are in <paramref name="limitations"/>).
    /// </summary>
    internal static WinFormsCoreFlavorElement FromWin32Element(Win32FlavorElement win32FlavorElement, out IList<TechnologyLimitation> limitations)
    {
      // Callers always get a list, even on the early null returns.
      limitations = new List<TechnologyLimitation>();
      var processId = win32FlavorElement.ProcessId;
      // Processes that do not look like CoreCLR are rejected before any connection attempt.
      if (!WinFormsCoreProcessMarker.IsLikelyCoreClrProcess(processId))
      {
        return null;
      }

      var proxy = ProxyCache.Instance.GetAliveProxyOrRemoveFromCache<IWinFormsAutomation>(processId);
      if (proxy == null)
      {
        TechnologyLimitation limitation;
        // Connect adds the new proxy to ProxyCache, so the cache is read again afterwards; only
        // the limitation from this call is kept here.
        WinFormsCoreConnectManager.TryEnsureConnected(win32FlavorElement.Handle, processId, true, Connect, out limitation);
        if (limitation != null)
        {
          limitations.Add(limitation);
        }
        proxy = ProxyCache.Instance.GetAliveProxyOrRemoveFromCache<IWinFormsAutomation>(processId);
      }
      return proxy == null ? null : new WinFormsCoreFlavorElement(win32FlavorElement, proxy);
    }

    static WinFormsCoreConnectManager.ConnectResult Connect(nint hwnd, int processId)
    {
      // The proxy loads the assembly that defines IWinFormsAutomation, and its serialization flag
      // is the inverse of UseLegacySerialization.
      var proxy = ProxyCache.Instance.CreateAndAddProxy<IWinFormsAutomation>(processId,
        new[] { typeof(IWinFormsAutomation).Assembly.Location },
        !WinFormsCoreConfiguration.UseLegacySerialization, WinFormsCoreConfiguration.EnableTracing);
      return new WinFormsCoreConnectManager.ConnectResult { Success = proxy != null };
    }

    /// <summary>
    /// The name can be a property path such as "Columns[0].DisplayIndex", as ListViewExtensions
    /// uses it; failures propagate instead of giving a default.
    /// </summary>
    internal object GetPropertyValue(BindingFlags flags, string name)
    {
      return WinFormsCoreUtil.GetTaskResultOrThrow<object>(Proxy.GetValue(Handle, flags, name), DefaultTimeout);
    }

    public override bool Valid
    {
      get { return win32FlavorElement.Valid; }
    }

    public override Rectangle ElementRectangle
    {
      get { return win32FlavorElement.ElementRectangle; }
    }

    public override bool IsClientRectangle
    {
      get { return win32FlavorElement.IsClientRectangle; }
    }

    public override bool Visible
    {
      get { return win32FlavorElement.Visible; }
    }

    public override bool HasFocus
    {
      get { return win32FlavorElement.HasFocus; }
    }

    public override bool Enabled
    {
      get { return win32FlavorElement.Enabled; }
    }

    public override void Focus()
    {
      win32FlavorElement.Focus();
    }

    public override bool EnsureVisible()
    {
      return win32FlavorElement.EnsureVisible();
    }

    public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
    {
      refineMode = FindRefineMode.None;
      // No hit testing happens at this level, so a null lineage is returned.
      return null;
    }

    public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
    {
      win32FlavorElement.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
      // The WinForms capability is added to those of the Win32 element, but it becomes the
      // preferred one only when Win32 found no role.
      capabilities = capabilities.Concat(new[] { WinFormsCorePlugin.WinFormsCapabilityName }).ToArray();
      if (role == Role.Unknown)
      {
        preferredCap = WinFormsCorePlugin.WinFormsCapabilityName;
      }
    }

    public override object GetAttributeValue(Element element, string name)
    {
      // Names are matched case-insensitively, and any other name falls back to the Win32 element.
      switch (name.ToLowerInvariant())
      {
        case "controlname":
          return WinFormsCoreUtil.GetTaskResultOrDefault<string>(Proxy.GetComponentName(Handle), DefaultTimeout);
        case "controltext":
          // A Text value that is not a string comes back as null.
          return WinFormsCoreUtil.GetTaskResultOrDefault<object>(Proxy.GetValue(Handle, TextFlags, "Text"), DefaultTimeout) as string;
        case "controltype":
          return FullTypeLineage.FirstOrDefault();
        case "controltypename":
          var fullName = FullTypeLineage.FirstOrDefault();
          // Strips the namespace: "System.Windows.Forms.ListView" gives "ListView"; a name with no
          // dot gives -1 + 1 = 0, so the whole name is returned.
          return fullName == null ? null : fullName.Substring(fullName.LastIndexOf('.') + 1);
        case "fulltypelineage":
          return FullTypeLineage;
      }
      return win32FlavorElement.GetAttributeValue(element, name);
    }

    public override void SetAttributeValue(Element element, string name, object value)
    {
      // Only the control text is written through the proxy; every other attribute goes to the
      // Win32 element.
      if (name.ToLowerInvariant() == "controltext")
      {
        SetPropertyValue(TextFlags, "Text", value);
        return;
      }
      win32FlavorElement.SetAttributeValue(element, name, value);
    }

    public override object InvokeAction(Element element, string name, object[] args)
    {
      switch (name.ToLowerInvariant())
      {
        case "getpropertyvalue":
          return GetPropertyValue((BindingFlags)args[0], (string)args[1]);
        case "setpropertyvalue":
          SetPropertyValue((BindingFlags)args[0], (string)args[1], args[2]);
          return null;
        case "invokemethod":
          // Expected layout: args[0] binding flags, args[1] method name, args[2] argument array
          // (null means no arguments), args[3] a Duration; each argument is wrapped without a
          // name.
          var methodArgs = ((object[])args[2] ?? new object[0]).Select(ToArgumentInfo).ToArray();
          var timeout = ((Duration)args[3]).TimeSpan;
          return WinFormsCoreUtil.GetTaskResultOrThrow<object>(
            Proxy.InvokeMethod(Handle, (BindingFlags)args[0], new WinFormsMethodInfo((string)args[1], methodArgs), (int)timeout.TotalMilliseconds),
            timeout + DefaultTimeout);
        case "invokeremotely":
          // Expected layout: three strings in args[0] to args[2], a value in args[3], and the
          // Duration in args[4].
          var remoteTimeout = ((Duration)args[4]).TimeSpan;
          return WinFormsCoreUtil.GetTaskResultOrThrow<object>(
            Proxy.InvokeRemotely(Handle, (string)args[0], (string)args[1], (string)args[2], args[3], (int)remoteTimeout.TotalMilliseconds),
            remoteTimeout + DefaultTimeout);
      }
      return win32FlavorElement.InvokeAction(element, name, args);
    }

    public override bool CanReplace(FlavorElement elem)
    {
      // Any element whose Win32 equivalent has the same window handle can stand in for this one.
      var win32 = elem.AsEquivalentWin32FlavorElement();
      return (win32 != null && win32.Handle == Handle) || base.CanReplace(elem);
    }

    protected override object[] GetRuntimeTokenValues()
    {
      // The handle alone identifies the element; the header cell element extends this array
      // through GetRuntimeTokenValuesInternal.
      return new object[] { Handle };
    }

    internal object[] GetRuntimeTokenValuesInternal()
    {
      return GetRuntimeTokenValues();
    }

    void SetPropertyValue(BindingFlags flags, string name, object value)
    {
      WinFormsCoreUtil.GetTaskResultOrThrow<Unit>(Proxy.SetValue(Handle, flags, ToArgumentInfo(name, value)), DefaultTimeout);
    }

    static WinFormsArgumentInfo ToArgumentInfo(object value)
    {
      return ToArgumentInfo(null, value);
    }

    static WinFormsArgumentInfo ToArgumentInfo(string name, object value)
    {
      // The argument's type travels as its assembly-qualified name; a null value has no type name.
      return new WinFormsArgumentInfo(name, value == null ? null : value.GetType().AssemblyQualifiedName, value);
    }
  }
}
