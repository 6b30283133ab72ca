/*
 * Every call here returns a Task, and unlike the classic Common.IWpfAutomation, none takes a
 * calling-thread id or opens a cache session. Success values and WpfError failures come back
 * together in Res values.
 */
using System;
using System.Threading.Tasks;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core
{
  /// The automation requests that the WPF.Core plug-in sends to a WPF application.
  public interface IWpfAutomation
  {
    Task<Res<Version, WpfError>> GetFrameworkVersion();

    Task<Res<WpfHandle, WpfError>> GetRoot(IntPtr hwnd);

    Task<Res<Unit, WpfError>> SetTreeBuildConfiguration(TreeBuildConfiguration configuration);

    Task<Res<WpfHandle[], WpfError>> GetDependencyObjectLineageFromPoint(IntPtr hwnd, RxPoint point);

    Task<Res<RxRect, WpfError>> GetScreenRectangle(WpfHandle handle);

    Task<Res<bool, WpfError>> IsAlive(WpfHandle handle);

    Task<Res<WpfTypeInfo, WpfError>> GetTypeInfo(WpfType wpfType);

    Task<Res<Unit, WpfError>> BringIntoView(WpfHandle handle);

    Task<Res<Unit, WpfError>> SetFocus(WpfHandle handle);

    Task<Res<bool, WpfError>> IsVisible(WpfHandle handle);

    Task<Res<object, WpfError>> GetPropertyValue(WpfHandle handle, WpfPropertyRef property);

    /// <summary>
    /// Returns an array of Res rather than a single Res, so each requested property can succeed or
    /// fail on its own.
    /// </summary>
    Task<Res<object, WpfError>[]> GetPropertyValues(WpfHandle handle, WpfPropertyRef[] properties);

    Task<Res<Unit, WpfError>> SetPropertyValue(WpfHandle handle, WpfPropertyRef property, object value);

    /// <summary>
    /// Arguments are passed as AutomationArgumentInfo values rather than the plain object array the
    /// classic interface takes.
    /// </summary>
    Task<Res<object, WpfError>> InvokeMethod(WpfHandle handle, string name, AutomationArgumentInfo[] arguments);

    Task<Res<WpfHandle[], WpfError>> GetChildren(WpfHandle handle, WpfHandle? apparentParent);

    Task<Res<bool, WpfError>> ReleaseUiaResources();
  }
}
