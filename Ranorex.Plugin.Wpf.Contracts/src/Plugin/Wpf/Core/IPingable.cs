using System.Threading.Tasks;

namespace Ranorex.Plugin.Wpf.Core
{
  /// Answers whether the WPF application behind an automation interface still responds.
  public interface IPingable
  {
    Task<bool> Ping();
  }
}
