using System.Windows;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Common
{
  /// The automation requests that the classic WPF plug-in sends to a WPF application; tid is the calling thread,
  /// whose tree build configuration and cache session the application keeps apart.
  public interface IWpfAutomation
  {
    void StartCacheSession(int tid);

    void EndCacheSession(int tid);

    Res<Unit, WpfError> SetTreeBuildConfiguration(int tid, TreeBuildConfiguration configuration);

    Res<WpfTypeInfo, WpfError> GetTypeInfo(WpfType wpfType);

    Res<WpfHandle, WpfError> GetRoot(int tid, System.IntPtr hwnd);

    Res<Unit, WpfError> BringIntoView(int tid, WpfHandle handle);

    Res<Unit, WpfError> SetFocus(int tid, WpfHandle handle);

    Res<Rect, WpfError> GetScreenRectangle(int tid, WpfHandle handle);

    Res<WpfHandle[], WpfError> GetChildren(int tid, WpfHandle handle, WpfHandle? apparentParent);

    Res<bool, WpfError> IsAlive(WpfHandle handle);

    Res<bool, WpfError> IsVisible(int tid, WpfHandle handle);

    Res<object, WpfError> GetPropertyValue(int tid, WpfHandle handle, WpfPropertyRef property);

    Res<Unit, WpfError> SetPropertyValue(int tid, WpfHandle handle, WpfPropertyRef property, object value);

    Res<object, WpfError> InvokeMethod(int tid, WpfHandle handle, string name, object[] arguments);
  }
}
