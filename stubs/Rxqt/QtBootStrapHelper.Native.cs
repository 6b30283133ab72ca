// Stand-in for the native half of the Qt bootstrap helper, originally native code of the mixed-mode injector assembly:
// it binds the Qt libraries of the application and their support libraries from the application's Qt folder. No Qt
// library is bound here: the bootstrap reports failure and binding a support library refuses.
namespace JalsaZa
{
  partial class QtBootStrapHelper
  {
    internal static bool Do(int processId, string qtLibPath)
    {
      return false;
    }

    static void BindSupportLib(string binPath, string name)
    {
      throw Ranorex.QtInjector.Rxqt.NotBound();
    }
  }
}
